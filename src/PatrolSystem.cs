/*
 * Walks an object between waypoints. Once patrolling and given two or more points, Update adds up
 * elapsed time. Every patrolTimeDelay seconds it steps to the next index, wrapping to 0, and hands
 * that point's position to MovementController.MoveTo. Turning patrolling off stops movement
 * straight away.
 */
using System.Collections.Generic;
using UnityEngine;

public class PatrolSystem : MonoBehaviour  {

    #region Properties

    private bool _isPatrolling;
    public bool isPatrolling {
        get {
            return _isPatrolling;
        }
        // Setting false calls Stop, so the MovementController fetched in Awake must exist by then.
        set {
            _isPatrolling = value;
            if( !_isPatrolling ) {
                movementController.Stop();
            }
        }
    }
    #endregion Properties


    #region Variables

    public MovementController movementController;
    private float patrolTimeCounter;

    #endregion Variables


    #region public variable

    public float patrolTimeDelay = 5;
    public List<Transform> allWayPoints;
    #endregion public variable

    #region Misc

    /// <summary>
    /// Starts at 0, so the first timed move goes to index 1. With three points the order is 1, 2,
    /// 0, 1 and so on.
    /// </summary>
    private short currentIndex;

    #endregion Misc

    #region Native function

    private void Awake() {
        movementController = GetComponent<MovementController>();
        allWayPoints = new List<Transform>();
    }

    private void Start() {
        // Overrides any inspector value with 5 seconds.
        patrolTimeDelay = 5;
    }
    private void Update() {

        if( !isPatrolling || allWayPoints.Count <= 1) {
            return;
        }

        if( patrolTimeDelay > 0) {

            patrolTimeCounter += Time.deltaTime;

            if( patrolTimeCounter > patrolTimeDelay ) {
                patrolTimeCounter = 0;

                currentIndex++;
                if( currentIndex >= allWayPoints.Count ) {
                    currentIndex = 0;
                }

                movementController.MoveTo( allWayPoints[ currentIndex ].position );

            }
        }
    }

    #endregion Native function


    #region Method
    /// <summary>
    /// Patrolling is switched on before the list is replaced. The first move still waits a full
    /// patrolTimeDelay.
    /// </summary>
    public void SetPatrol( List<Transform> positions ) {
        isPatrolling = true;
        allWayPoints = positions;
    }

    public void doPatrol() {
        // Filling the counter means the next Update pushes it past the delay, so the next move
        // starts on that frame.
        patrolTimeCounter = patrolTimeDelay;
    }

    /// <summary>
    /// Clears the timer and sends the object back to its current waypoint, wrapping an out-of-range
    /// index to 0. It does nothing when there are no points.
    /// </summary>
    public void resetPatrol() {
        patrolTimeCounter = 0;
        if( allWayPoints.Count == 0 ) {
            return;
        }
        if( currentIndex >= allWayPoints.Count ) {
            currentIndex = 0;
        }
        movementController.MoveTo( allWayPoints[ currentIndex ].position );
    }
    #endregion Method
}
