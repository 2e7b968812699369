using UnityEngine;
using Pathfinding;

/// <summary>
/// Follows A* paths by setting the rigidbody velocity and keeps the walk animation in sync; it can
/// also back straight up for a fixed distance.
/// </summary>
public class MovementController : MonoBehaviour {
    #region Inspector Variables

    /// <summary>
    /// The walk speed.
    /// </summary>
    public float                            walkSpeed           = 5;

    /// <summary>
    /// Unity animation component by which to play walk/run animations.
    /// </summary>
    public Animator                         animator;

    public float                            turnSpeed           = 720;

    /// <summary>
    /// The direction offset. Set this to 180 if the game object is rotated by 180 degree initially. Otherwise
    /// leave it as is.
    /// </summary>
    public float                            directionOffset     = 0;

    public float                            fieldOfView         = 180;
    #endregion Inspector Variables

    #region Defaults variables
    public bool isMovable           = true;
    public bool isBackwards         = true;
    public Rigidbody rigidbodyController;

    private bool isWalking;
    private float turnSpeedRad;

    // Backwards
    Vector3 targetBackwards;

	// Pathfinding
	Vector3 velocity;
	Path path;
	int currentWaypoint;
	Seeker seeker;

    #endregion variables
    #region Native function

    protected virtual void Awake() {
        rigidbodyController = GetComponent<Rigidbody>();
        seeker = GetComponent<Seeker>();

        // Converts degrees to radians: 720°/s is about 12.57 rad/s.
        turnSpeedRad            = 0.0174532923f * turnSpeed;
        isMovable               = true;

        isWalking               = false;
        isBackwards             = false;
    }

	protected virtual void Update () {

		if (path != null && currentWaypoint < path.vectorPath.Count) {

			Vector3 currentPosition = transform.position;
			// The height is matched to the waypoint, so only horizontal distance counts toward the
			// 0.5 arrival radius.
			currentPosition.y = path.vectorPath[currentWaypoint].y;

			//Check if we are close enough to the next waypoint
			//If we are, proceed to follow the next waypoint
			if (Vector3.Distance(currentPosition,path.vectorPath[currentWaypoint]) < 0.5f) {
				currentWaypoint++;
				//Go to the next line if available
				if (currentWaypoint == path.vectorPath.Count){ 
					velocity.x = 0;
					// Vertical velocity is kept so gravity still acts when the character stops.
					velocity.y = rigidbodyController.velocity.y;
					velocity.z = 0;
					rigidbodyController.velocity = velocity;

					SetIsWalking( false );
					return;
				}
			}

			if (Vector3.Distance(currentPosition,path.vectorPath[currentWaypoint]) > 0.5f) {

				Vector3 targetRotation = path.vectorPath[currentWaypoint] - transform.position;
				targetRotation.y = 0;
				targetRotation.Normalize();

				// Direction  to Velocity
				if (isBackwards) {
					targetRotation  = transform.forward * walkSpeed * -1;
				} else {
					RotateTowards(targetRotation);
					targetRotation                          = transform.forward * walkSpeed;
				}

				velocity.x = targetRotation.x;
				velocity.y = rigidbodyController.velocity.y;
				velocity.z = targetRotation.z;
				rigidbodyController.velocity = velocity;

				SetIsWalking( true );
			}
		}
        // Run straight backward
        if (isBackwards)
        {
            // Backing up moves at a fixed speed of 5 units per second, separate from walkSpeed,
            // until the character is 3.5 units from where it started.
            rigidbodyController.velocity = transform.forward * -5; 
            if (Vector3.Distance(targetBackwards, transform.position) >= 3.5f)
            {
                isBackwards = false;
                Stop();
            }
        }

    }
    #endregion Native function

    #region Methods

    /// <summary>
    /// Stop character's movement.
    /// </summary>
    public void Stop() {
        isBackwards = false;

        path = null;

		rigidbodyController.velocity = Vector3.zero;

        SetIsWalking( false );
    }


    /// <summary>
    /// Move character to target destination.
    /// <param name="force">if it true it will not care about isMovable.</param>
    /// </summary>
    public void MoveTo( Vector3 target, bool force = false ) {

        // The force flag bypasses isMovable.
        if( !isMovable && !force ) {
            return;
        }

        // Requests made while a path is still being calculated are dropped rather than queued.
        if (seeker.IsDone())
			seeker.StartPath (transform.position, target, OnPathComplete);
    }


    public void MoveBackward() {
        isBackwards = true;
        targetBackwards = transform.position;
    }

    /// <summary>
    /// Rotate the character towards movement direction.
    /// </summary>
    private void RotateTowards(Vector3 dir) {
        
        if( dir == Vector3.zero ) {         // Don't process if direction if not available.
            return;
        }
        
        Vector3 direction                       = Vector3.RotateTowards( transform.forward, dir, turnSpeedRad * Time.deltaTime, 0.0F);
        transform.rotation                      = Quaternion.LookRotation( direction );
        // Pitch and roll are removed so the character stays upright.
        transform.localEulerAngles              = new Vector3( 0, transform.localEulerAngles.y, 0 );
    }

    /// <summary>
    /// Sets the is walking.
    /// </summary>
    /// <param name="pIsWalking">If set to <c>true</c> walking.</param>
	public void SetIsWalking( bool pIsWalking ) {
		// Only changes are forwarded, so the animator bool is not set again every frame.
		if( isWalking == pIsWalking ){
			return;
		}
		isWalking = pIsWalking;

		RunWalkAnimation( isWalking );
	}

    /// <summary>
    /// Play/stop running or walking animations if animation component is available.
    /// </summary>
    /// <param name="walking">If set to <c>true</c> walking.</param>
    protected virtual void RunWalkAnimation( bool walking ) {

        if( animator == null ) {
            return;
        }

        animator.SetBool( "IsWalking", walking );
    }

    /// <summary>
    /// Gets the object name.
    /// </summary>
    /// <returns>The object name.</returns>
    public virtual string GetObjectName() {
        return string.Empty;
    }
	#endregion Methods

	#region Pathfinder
	private void OnPathComplete (Path p) {
		if (!p.error) {
			path = p;
			// Waypoint 0 is the start position, so following begins at index 1.
			currentWaypoint = 1;
		}
	}
	#endregion
}
