/*
 * Drives a draggable berry. A touch points a distance joint at the berry's rigidbody and moves the
 * joint's anchor with the finger, and release detaches it and throws the berry with its last
 * frame's velocity. Each physics step a short downward raycast fades a shadow kept at a fixed
 * offset, and collisions play a drop sound whose volume depends on speed.
 */
using UnityEngine;
using Alriria.Core;
namespace Alriria.ChemQuest.Minigame {
public class Berry : TouchableObject {
	public DistanceJoint2D joint;
	public SpriteRenderer shadow;
	
	public MinigameSFXProfile startDragClip, droppedClip;
	private AudioSource currentAS; 

	/// <summary>
	/// Recorded every Update, so in endTouched it holds the position from the previous frame.
	/// </summary>
	private Vector3 prevPosition;


	private Color shadowColor;

	public float radius = 0.25f;
	public float minShadowDistance = 0.05f;

	// Use this for initialization
	void Start () {
		this.shadowColor = this.shadow.color;
	}
	
	// Update is called once per frame
	void Update () {
		prevPosition = transform.position;
	}

	void FixedUpdate () {
		RaycastHit2D[] hits	= Physics2D.RaycastAll(transform.position, -Vector2.up, radius + minShadowDistance);
		float distance = float.MaxValue;
		foreach (RaycastHit2D h in hits) {
			// Skips the berry's own collider and any trigger colliders, and takes the first solid
			// hit.
			if (h.collider.gameObject == this.GetComponent<Collider2D>().gameObject) {
				continue;
			}
			if (!h.collider.isTrigger) {
				distance = h.distance;
				break;
			}
		}

		if (shadow) {
			// Alpha is 1 when touching and falls to 0 at minShadowDistance above; with the
			// defaults a hit at 0.27 gives (0.27-0.25)/0.05=0.4, so alpha 0.6, and no hit within
			// the 0.3 ray leaves distance at MaxValue and alpha 0.
			shadowColor.a	= 1f - Mathf.Clamp01((distance - radius)/minShadowDistance);
			this.shadow.color = shadowColor;

			shadow.transform.position		= transform.position + new Vector3(-0.06f, -0.34f, 0f);
			shadow.transform.rotation		= Quaternion.identity;
		}
	}

	public override void startTouched(Vector3 touchedAt) {
		if (!this.enabled) {
			return;
		}

		joint.transform.position	= touchedAt;
		joint.connectedBody			= GetComponent<Rigidbody2D>();

		SingletonMonoBehaviour<MinigameSFXManager>.shared().play(startDragClip);
	}

	public override void endTouched () {
		if (!this.enabled) {
			return;
		}

		GetComponent<Rigidbody2D>().drag	= 0f;
		joint.connectedBody					= null;
		// Release speed is the last frame's displacement over deltaTime, so the berry keeps the
		// motion the drag gave it.
		GetComponent<Rigidbody2D>().velocity = (transform.position - prevPosition)/Time.deltaTime;
	}

	public override void touchStateChanged (TouchInput[] touches) {
		if (!this.enabled) {
			return;
		}

		TouchInput input	= touches[0];
		Ray ray				= Camera.main.ScreenPointToRay(input.end);
		switch (input.phase) {
			case TouchPhase.Moved :
				joint.transform.position	= ray.origin;
				break;
		}
	}

	void OnCollisionEnter2D (Collision2D c) {
		if (currentAS == null) {
			// Only contacts whose normal is not steeply downward play the drop sound; volume is
			// full at speed 3.5, so a speed of 1.75 gives 0.5.
			if (c.contacts[0].normal.y > -0.3f) {
				currentAS = SingletonMonoBehaviour<MinigameSFXManager>.shared().play(droppedClip);
				currentAS.volume	= Mathf.Clamp01(GetComponent<Rigidbody2D>().velocity.magnitude/3.5f);
			}
		}

	}
}
}
