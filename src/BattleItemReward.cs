/*
 * Moves a reward object. Start gives it a small push forward and up. After a delay, gotoTarget
 * turns off gravity and makes Update pull the object toward the target at a speed that grows each
 * frame.
 */
using UnityEngine;
using System.Collections;

public class BattleItemReward : MonoBehaviour {
	float speed;
	
	public bool isMoving;
	public float moveSpeedStart;

	public GameObject targetMove;
	public float moveSpeedAcceleration = 3.0f;
	public float moveSpeedMax = 20.0f;
	// Use this for initialization
	void Start () {
		speed = moveSpeedStart;
        GetComponent<Rigidbody>().AddForce(transform.forward + Vector3.up);
	}
	
	// Update is called once per frame
	void Update () {
        if (isMoving)
        {
            float newSpeed = speed * Time.deltaTime;

            transform.position = Vector3.MoveTowards(transform.position, targetMove.transform.position, newSpeed);


            if (speed < moveSpeedMax)
            {
                // The speed grows per frame, not per second. With a start of 5, a step of 3 and a
                // max of 20 it goes 5, 8, 11 … 20; with other values the last step can end above
                // the max.
                speed += moveSpeedAcceleration;
            }
        }
	}

    IEnumerator moveObject(GameObject target, float delay)
    {
        yield return new WaitForSeconds(delay);

        GetComponent<Rigidbody>().useGravity = false;
        targetMove = target;
        GetComponent<Rigidbody>().AddForce(new Vector3(0.0f, 8.0f, 0.0f));
        isMoving = true;
    }

    public void gotoTarget(GameObject target, float delay)
    {
        StartCoroutine(moveObject(target, delay));
    }
}
