/*
 * Runs one tracing puzzle. The player drags a finger from point to point along each group of
 * collider points in turn, and a Bezier line follows the finger; once every group is traced, the
 * outline is swapped for the finished object, the name fades in and items are granted. Start
 * builds each group's line, handle and distance table and arms only the first point.
 * touchStateChanged then moves the shared currentGroup forward, and endCurrentLineTracing, run on
 * release, either re-arms the resume point or hands over to the next group. In a group,
 * points[currentPoint + 1] is always the last point reached.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Alriria.Core;
using Alriria.Core.Utility;
using SmartLocalization;

namespace Alriria.ChemQuest.Minigame
{

	public class LineTracingController : MonoBehaviour, IInputManagerDelegate
	{
		public Camera activeCamera;
		public string objectName;
		public List<LineTracingGroup> lineGroups;
		/// <summary>
		/// Farthest a drag may stray from the current segment, in world units, before the handle
		/// stops following it.
		/// </summary>
		public float maxDistance;
		public GameObject outlineObject;
		public GameObject finishedObject;
		public ParticleSystem smoke;
		public GameObject startIndicator;
		public Text nameText;

		public Button nextButton;

		public List<MinigameSFXProfile> startTracingClips;
		public MinigameSFXProfile loopTracingClip;
		public List<MinigameSFXProfile> poofClips;


		/// <summary>
		/// Group being traced: set when a touch begins on its resume point, moved to the next group
		/// when one finishes, and cleared once all are traced.
		/// </summary>
		private LineTracingGroup currentGroup;
		/// <summary>
		/// Set by transformObject; while true, Update fades the name text in.
		/// </summary>
		private bool showName;

		public SOItem item;

		private void getItems()
		{
			GetComponent<ItemSupplier>().amount = 5;
			GetComponent<ItemSupplier>().item = item;
			GetComponent<ItemSupplier>().TakeItem(false);
		}

		/// <summary>
		/// Feeds the gamepad controller the group to drive; before any touch has chosen one, it
		/// reports the first group.
		/// </summary>
		LineTracingGroup HandleGetCurrentGroup()
		{
			if (currentGroup != null)
			{
				return currentGroup;
			}
			return lineGroups[0];
		}

		/// <summary>
		/// Scale given to the point a trace starts or resumes from.
		/// </summary>
		public float startPointScale = 1.5f;

		// Use this for initialization
		void Start()
		{
			// LineTracingManager adds this component before Start runs, so it is only added when
			// missing and a single instance gets the subscription.
			if (GetComponent<TracingGamepadController>() == null)
			{
				gameObject.AddComponent<TracingGamepadController>();
			}
			GetComponent<TracingGamepadController>().GetCurrentGroup += HandleGetCurrentGroup;

			for (int i = 0; i < lineGroups.Count; i++)
			{
				LineTracingGroup item = lineGroups[i];

				if (item.points.Count > 0)
				{

					var obj = new GameObject("LineRendererGroup" + i);
					obj.transform.parent = transform;
					BezierCurve line = obj.AddComponent<BezierCurve>();
					line.material = item.lineMaterial;
					line.color = item.color;
					line.width = item.lineWidth;
					// The curve starts with only the first point; Began appends the handle, and
					// each reached point is inserted just before it.
					line.addControlPoint(item.points[0].gameObject);
					item.distanceToNextPoint = new List<float>();
					// Every collider starts disabled so that only armed points can be hit.
					// distanceToNextPoint gets one length per segment plus a trailing 0 so it
					// lines up with points, e.g. 4 points give 3 lengths and 0.
					for (int k = 0; k < item.points.Count; k++)
					{
						item.points[k].enabled = false;

						if (k < (item.points.Count - 1))
						{
							item.distanceToNextPoint.Add((item.points[k + 1].transform.position - item.points[k].transform.position).magnitude);
						}
					}
					item.distanceToNextPoint.Add(0f);

					item.points[0].transform.localScale = Vector3.one * startPointScale;

					item.startPosition = Instantiate(startIndicator, item.points[0].transform.position, Quaternion.identity) as GameObject;
					item.startPosition.transform.parent = obj.transform;
					item.line = line;
					var tracerPoint = new GameObject("Handle");
					tracerPoint.transform.parent = obj.transform;
					item.handle = tracerPoint;

					// Only the first group is armed here; each later group is armed by
					// endCurrentLineTracing when the one before it finishes.
					if (i == 0)
					{
						item.points[0].enabled = true;
						item.startPosition.GetComponent<ParticleSystem>().Play();
					}
				}
				else
				{
					// A group without points is dropped, and i-- stops the group that shifts into
					// slot i from being skipped.
					lineGroups.RemoveAt(i);
					i--;
				}
			}
			outlineObject.SetActive(true);
			finishedObject.SetActive(false);
		}

		void Update()
		{
			if (showName)
			{
				// Alpha is stepped toward 1 with GameUtility.changeTowards each frame until the
				// text is opaque.
				if (nameText.color.a < 1f)
				{
					Color color = nameText.color;
					color.a = GameUtility.changeTowards(color.a, 1f, 1f, Time.deltaTime);
					nameText.color = color;
				}
			}
		}

		/// <summary>
		/// Done when each non-empty group has reached its last point, i.e. currentPoint == Count -
		/// 2; with 4 points that means currentPoint is 2 and points[3] was reached.
		/// </summary>
		bool hasFinishedTracing()
		{
			for (int i = 0; i < lineGroups.Count; i++)
			{
				LineTracingGroup item = lineGroups[i];
				if (item.points.Count > 0)
				{
					if (item.currentPoint != (item.points.Count - 2))
					{
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Measures p against segment edge[0]–edge[1]. It returns true only when p projects
		/// strictly past edge[0] and not beyond edge[1]; then the distance is perpendicular,
		/// otherwise it is the distance to the end p lies beyond. Example: edge (0,0)-(2,0) and p
		/// (1,1) give c = 2, l2 = 4, v = (0,1), distance 1, true; p (3,0) gives c = 6 &gt; 4,
		/// distance 1, false. A zero-length edge gives c = 0 and never divides.
		/// </summary>
		private bool computeDistance(Vector2[] edge, Vector2 p, out float distance)
		{
			bool projection = false;

			Vector2 v = p - edge[0];
			Vector2 d = edge[1] - edge[0];
			float c = Vector2.Dot(v, d);
			if (c > 0)
			{
				float l2 = Vector2.Dot(d, d);
				if (c > l2)
				{
					v = p - edge[1];
				}
				else
				{
					v = v - (c / l2) * d;
					projection = true;
				}
			}

			float dist = v.magnitude;
			distance = dist;
			return projection;
		}

		/// <summary>
		/// Destroying each line object also removes the handle and start indicator parented to it
		/// in Start. The name is set to alpha 0 before showName is set, so Update fades it in from
		/// invisible.
		/// </summary>
		IEnumerator transformObject()
		{
			smoke.Play();
			SingletonMonoBehaviour<MinigameSFXManager>.shared().playRandomly(poofClips);
			yield return new WaitForSeconds(0.2f);
			outlineObject.SetActive(false);
			finishedObject.SetActive(true);
			for (int i = 0; i < lineGroups.Count; i++)
			{
				Destroy(lineGroups[i].line.gameObject);
			}
			Color color = nameText.color;
			color.a = 0f;
			nameText.color = color;
			nameText.text = objectName;
			yield return new WaitForSeconds(0.8f);
			showName = true;
			yield return new WaitForSeconds(1f);

			getItems();

			// The manager's coroutine is started on this controller, so it runs on this object.
			StartCoroutine(SingletonMonoBehaviour<LineTracingManager>.shared().OnTracingDone());
		}

		/// <summary>
		/// Button handler wired up by LineTracingManager. It grants items through getItems, as the
		/// finish sequence also does, then fades to the scene stored in the game data.
		/// </summary>
		public void nextLevel()
		{
			SingletonMonoBehaviour<MinigameSFXManager>.shared().playForButton();
			getItems();

			FindObjectOfType<ScreenFader>().nextScene = Singleton<GameManager>.shared().GamePlayerMiscGameData.scene;
			FindObjectOfType<ScreenFader>().endScene();
		}

		#region IInputManagerDelegate implementation

		public void touchStateChanged(TouchInput[] touches)
		{
			TouchInput touch = touches[0];

			// A raycast with zero direction tests only the point under the touch, so hit.collider
			// is the collider lying there, if any.
			Ray ray = activeCamera.ScreenPointToRay(touch.end);
			RaycastHit2D hit = Physics2D.Raycast(ray.origin, Vector2.zero, 100f);

			switch (touch.phase)
			{
				// A trace can only begin on the armed resume point, points[currentPoint + 1]. The
				// handle is appended to the curve so the line stretches to the finger, and the
				// point after it is armed as the target.
				case TouchPhase.Began:
					if (hit.collider)
					{
						for (int i = 0; i < lineGroups.Count; i++)
						{
							LineTracingGroup item = lineGroups[i];
							int nextPoint = item.currentPoint + 1;
							if ((nextPoint != item.points.Count) && (hit.collider == item.points[nextPoint]))
							{
								currentGroup = item;
								item.line.addControlPoint(item.handle);
								item.handle.transform.position = hit.point;
								item.points[nextPoint].enabled = false;
								item.points[nextPoint + 1].enabled = true;
								item.startPosition.transform.position = item.points[nextPoint + 1].transform.position;
								SingletonMonoBehaviour<MinigameSFXManager>.shared().playRandomly(startTracingClips);
								SingletonMonoBehaviour<MinigameSFXManager>.shared().play(loopTracingClip);
							}
						}
					}
					break;
				case TouchPhase.Moved:
					if (currentGroup != null)
					{
						// The segment runs from the last reached point to the target; once the
						// group is done the target index equals Count, so it is clamped and the
						// segment shrinks to the last point.
						int nextPoint = currentGroup.currentPoint + 2;

						Vector2 pos = ray.origin;

						int currentIndex = nextPoint - 1;
						int nextIndex = nextPoint != currentGroup.points.Count ? nextPoint : nextPoint - 1;

						Vector2[] edgeVectors = { currentGroup.points[currentIndex].transform.position, currentGroup.points[nextIndex].transform.position };
						float distance;
						bool projection = computeDistance(edgeVectors, pos, out distance);
						float distance2 = Mathf.Sqrt(Mathf.Min((edgeVectors[0] - pos).sqrMagnitude, (edgeVectors[1] - pos).sqrMagnitude));

						// A touch too far away is ignored without ending the trace: the
						// perpendicular distance counts when the touch projects onto the segment,
						// otherwise the nearer endpoint's distance does.
						if ((projection && distance > maxDistance) || (!projection && distance2 > maxDistance))
						{
							break;
						}

						currentGroup.handle.transform.position = pos;

						// On reaching the target, currentPoint advances, the point is inserted in
						// the curve before the handle and disabled, and the next point is armed
						// unless this was the last.
						if ((nextPoint != currentGroup.points.Count) && (hit.collider == currentGroup.points[nextPoint]))
						{
							currentGroup.currentPoint++;
							currentGroup.line.addControlPoint(nextPoint, currentGroup.points[nextPoint].gameObject);

							currentGroup.points[currentGroup.currentPoint + 1].enabled = false;
							if ((currentGroup.currentPoint + 2) != currentGroup.points.Count)
							{
								currentGroup.points[currentGroup.currentPoint + 2].enabled = true;
								currentGroup.startPosition.transform.position = currentGroup.points[currentGroup.currentPoint + 2].transform.position;
							}
							currentGroup.handle.transform.position = hit.point;
						}
					}
					break;
				case TouchPhase.Ended:
					endCurrentLineTracing();
					SingletonMonoBehaviour<MinigameSFXManager>.shared().stop(loopTracingClip, 0.2f);
					break;
			}
		}

		/// <summary>
		/// On release, the last reached point is enlarged, the start indicator moves to it and the
		/// handle is dropped from the curve. If points remain, that point is re-armed so the next
		/// touch must start there. If the group is done, its indicator stops and the next group, if
		/// any, becomes current and is armed.
		/// </summary>
		void endCurrentLineTracing()
		{
			if (currentGroup != null)
			{
				currentGroup.points[currentGroup.currentPoint + 1].transform.localScale = Vector3.one * startPointScale;
				currentGroup.startPosition.transform.position = currentGroup.points[currentGroup.currentPoint + 1].transform.position;
				currentGroup.line.deleteControlPoint(currentGroup.handle);
				if ((currentGroup.currentPoint + 2) != currentGroup.points.Count)
				{
					currentGroup.points[currentGroup.currentPoint + 1].enabled = true;
					currentGroup.points[currentGroup.currentPoint + 2].enabled = false;
				}
				else
				{
					currentGroup.startPosition.GetComponent<ParticleSystem>().Stop();
					int index = lineGroups.IndexOf(currentGroup) + 1;
					if (index < lineGroups.Count)
					{
						currentGroup = lineGroups[index];
						lineGroups[index].points[0].enabled = true;
						lineGroups[index].startPosition.GetComponent<ParticleSystem>().Play();
					}
				}
				// Checked after every release, so the finish sequence starts when the finger lifts
				// after the final point.
				if (hasFinishedTracing())
				{
					currentGroup = null;
					StartCoroutine(transformObject());
				}
			}
		}

		#endregion
	}
}
