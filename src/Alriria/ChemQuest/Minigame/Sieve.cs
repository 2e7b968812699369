/*
 * Holds a sieve's berries and, while inSieveMode is on, drops one droppable berry onto the plate
 * for each distancePerBerry the sieve moves, carrying any leftover distance forward. It also plays
 * sieve sounds, alternating between two clips, when its horizontal motion reverses, at most about
 * once every 0.1 seconds. addBerry spawns berries around the sieve at random distances and lists
 * only those smaller than sizeThreshold as droppable, so the larger ones stay in the sieve.
 */
using UnityEngine;
using System.Collections.Generic;
using Alriria.Core;
namespace Alriria.ChemQuest.Minigame {
public class Sieve : MonoBehaviour {
	public float sizeThreshold;
	public GameObject berry;
	public Transform plate;

	public float distancePerBerry = 1f;
	public float scaleInPlate = 0.5f;

	public bool inSieveMode;
	
	public List<GameObject> berries;

	private Vector2 prevPos, prevPrevPos;
	private int dir;

	private float storedDistance = 0f;
	
	public List<MinigameSFXProfile> sieveClips;
	private float timeSinceLastSieveSound = 0;
	private int currentClipIdx = 0;

	// Use this for initialization
	void Start () {
		berries		= new List<GameObject>();

		prevPrevPos = prevPos = transform.position;
	}

	// Update is called once per frame
	void Update () {
		if (!inSieveMode) {
			return;
		}

		storedDistance += ((Vector2) transform.position - prevPos).magnitude;
		if (storedDistance > distancePerBerry) {
			if (berries.Count > 0) {
				GameObject b = berries[Random.Range(0, berries.Count-1)];
				berries.Remove(b);

				b.GetComponent<Renderer>().sortingOrder = -1;

				// The berry is reparented to the plate, drawn behind it and shrunk, and its world
				// position is also scaled by scaleInPlate.
				b.transform.parent = plate;

				b.transform.localScale = b.transform.localScale * scaleInPlate;
				b.transform.position = b.transform.position * scaleInPlate;
			}

			storedDistance -= distancePerBerry;
		}

		timeSinceLastSieveSound += Time.deltaTime;
		if (timeSinceLastSieveSound > 0.1f) {
			Vector2 a		= prevPos - prevPrevPos;
			Vector2 b		= transform.position;
			b				-= prevPos;
			float movement	= a.x * b.x;
			// A negative product means the x motion changed sign between the last two frames; the
			// second case catches the sieve stopping after moving sideways.
			if (movement < 0 || (b.x == 0 && a.x != b.x)) {
				SingletonMonoBehaviour<MinigameSFXManager>.shared().play(sieveClips[currentClipIdx]);
				// Alternates between the first two clips, 0 then 1 then 0 again.
				currentClipIdx = (int) Mathf.Repeat(currentClipIdx+1, 2);
				timeSinceLastSieveSound	= 0f;
			}
		}
		
		prevPrevPos = prevPos;
		prevPos = transform.position;
	}

	public void addBerry (int count, float scale, float minRange, float maxRange) {
		for (int i = 0; i < count; i++) {
			GameObject b = Instantiate(berry);
			b.transform.parent			= transform;

			b.GetComponent<Renderer>().sortingOrder = Random.Range(0, 3);

			float randRange				= Random.Range(minRange, maxRange);
			// Places the berry in a random direction at a random radius between minRange and
			// maxRange.
			b.transform.localPosition	= new Vector2(Random.Range(-1f, 1f), Random.Range(-1f, 1f)).normalized * randRange;

			BerryPopIn popIn	= b.GetComponent<BerryPopIn>();
			popIn.endValue		= scale;
			popIn.startDelay	= Random.Range(0f, 0.5f);
			popIn.duration		= Random.Range(0.5f, 1f);

			if (scale < sizeThreshold) {
				berries.Add(b);
			}
		}
	}
}
}
