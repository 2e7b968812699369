/*
 * Turns a flat square into foldable paper. A 3x3 grid of vertices spanning size by size is built
 * once. Each drag moves one outer column, then, once that fold is kept, one outer row, and the
 * middle column or row is recomputed as the crease. startTouched picks which edge moves from the
 * side of the centre that was touched, touchStateChanged reshapes the mesh while the finger moves,
 * and endTouched either snaps back to the last kept shape or keeps the new one and advances
 * Vertical, Horizontal, Folded. initialVertices and initialUV hold that last kept shape, and every
 * drag is measured from it.
 */
using UnityEngine;
using Alriria.Core;

namespace Alriria.ChemQuest.Minigame
{
	[RequireComponent(typeof(MeshRenderer))]
	[RequireComponent(typeof(MeshFilter))]
	[RequireComponent(typeof(MeshCollider))]
	public class FilterPaper : TouchableObject
	{
		public float size = 2.0f;

		/// <summary>
		/// Half of size; grid points sit at -extent, 0 and +extent on each axis, so with size 2
		/// they are at -1, 0 and 1.
		/// </summary>
		float extent;
		Mesh mesh;
		MeshCollider meshCollider;

		public enum FoldState
		{
			Vertical,
			Horizontal,
			Folded,
		}

		FoldState state;

		/// <summary>
		/// Index of the moving edge: 0 or 2 picks the left or right column while Vertical, and row
		/// 0 or row 2 (vertices 0-2 or 6-8) while Horizontal.
		/// </summary>
		int vertOffset;

		/// <summary>
		/// Shape kept after the last accepted fold; drags are applied relative to it and a rejected
		/// fold restores it.
		/// </summary>
		Vector3[] initialVertices;
		Vector2[] initialUV;

		public MinigameSFXProfile verticalClip;
		public MinigameSFXProfile horizontalClip;

		void Awake()
		{
			mesh = GetComponent<MeshFilter>().mesh;
			meshCollider = GetComponent<MeshCollider>();

			extent = size / 2;

			initialVertices = new Vector3[9];
			initialUV = new Vector2[9];

			int[] tri = new int[48 * 2];

			for (int j = 0; j < 3; j++)
			{
				for (int i = 0; i < 3; i++)
				{
					// Vertex index is row * 3 + column, with row j going up in y and column i
					// going right in x; UVs run 0, 0.5, 1 across the grid.
					initialVertices[j * 3 + i] = new Vector3((i - 1) * extent, (j - 1) * extent, 0);
					initialUV[j * 3 + i] = new Vector2(i / 2.0f, j / 2.0f);
				}
			}

			int n = 0;

			// Each of the four grid cells gets two triangles, then the same two with reversed
			// winding, so the sheet has faces on both sides once folded over.
			for (int j = 0; j < 2; j++)
			{
				for (int i = 0; i < 2; i++)
				{
					tri[n + 0] = j * 3 + i;
					tri[n + 1] = (j + 1) * 3 + i;
					tri[n + 2] = j * 3 + i + 1;

					tri[n + 3] = (j + 1) * 3 + i;
					tri[n + 4] = (j + 1) * 3 + i + 1;
					tri[n + 5] = j * 3 + i + 1;

					n += 6;
				}

				for (int i = 0; i < 2; i++)
				{
					tri[n + 0] = j * 3 + i;
					tri[n + 1] = j * 3 + i + 1;
					tri[n + 2] = (j + 1) * 3 + i;

					tri[n + 3] = (j + 1) * 3 + i;
					tri[n + 4] = j * 3 + i + 1;
					tri[n + 5] = (j + 1) * 3 + i + 1;

					n += 6;
				}
			}

			mesh.vertices = initialVertices;
			mesh.uv = initialUV;
			mesh.triangles = tri;

			updateMesh(initialVertices, initialUV);
		}

		void Start()
		{
			state = FoldState.Vertical;
		}

		public FoldState getState()
		{
			return state;
		}

		public Vector3 getCenter()
		{
			// Returns the middle grid point in mesh (local) coordinates, not world space.
			return mesh.vertices[4];
		}

		public override void startTouched(Vector3 touchedAt)
		{
			if (enabled)
			{
				// Offset from the object's position only; rotation and scale are not applied, so
				// the left/right and below/above test treats the sheet as unrotated.
				Vector3 localTouchedAt = touchedAt - transform.position;

				if (state == FoldState.Vertical)
				{
					if (localTouchedAt.x < 0)
					{
						vertOffset = 0;
					}
					else
					{
						vertOffset = 2;
					}

					MinigameSFXManager.shared().play(verticalClip);
				}
				else if (state == FoldState.Horizontal)
				{
					if (localTouchedAt.y < 0)
					{
						vertOffset = 0;
					}
					else
					{
						vertOffset = 2;
					}

					MinigameSFXManager.shared().play(horizontalClip);
				}
			}
		}

		public override void endTouched()
		{
			if (state == FoldState.Vertical)
			{
				// A fold moves an outer column inward, so the sheet ends up at most size wide;
				// wider means it was pulled outward and the fold is undone. A width of exactly
				// size, as when no drag happened, is kept.
				if (Mathf.Abs(mesh.vertices[0].x - mesh.vertices[2].x) > size)
				{			
					updateMesh(initialVertices, initialUV);
				}
				else
				{
					// mesh.vertices returns a copy, so the folded shape is snapshotted here and
					// later drags start from it.
					initialVertices = mesh.vertices;
					initialUV = mesh.uv;

					state = FoldState.Horizontal;
				}

				MinigameSFXManager.shared().stop(verticalClip, 0.2f);
			}
			else if (state == FoldState.Horizontal)
			{
				if (Mathf.Abs(mesh.vertices[0].y - mesh.vertices[6].y) > size)
				{
					updateMesh(initialVertices, initialUV);
				}
				else
				{
					initialVertices = mesh.vertices;
					initialUV = mesh.uv;

					state = FoldState.Folded;
				}

				MinigameSFXManager.shared().stop(horizontalClip, 0.2f);
			}
		}

		public override void touchStateChanged(TouchInput[] touches)
		{			
			if (enabled)
			{
				TouchInput touch = touches[0];

				// The ray origin's x and y are used as the touch's world position; only the first
				// touch is read.
				Ray ray = Camera.main.ScreenPointToRay(touch.end);

				if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary)
				{
					Vector3[] vertices = mesh.vertices;
					Vector2[] uv = mesh.uv;

					if (state == FoldState.Vertical)
					{
						// Shift of the pointer from the moving column's kept x; every vertex in
						// that column moves by the same amount and takes the middle column's z
						// minus 0.1 so the flap does not share a plane with the sheet.
						float offsetX = ray.origin.x - transform.position.x - initialVertices[vertOffset].x;

						for (int i = 0; i < 3; i++)
						{
							vertices[i * 3 + vertOffset].x = initialVertices[i * 3 + vertOffset].x + offsetX;
							vertices[i * 3 + vertOffset].z = vertices[i * 3 + 1].z - 0.1f;
						}
						for (int i = 0; i < 3; i++)
						{
							if (vertOffset == 0)
							{
								// The crease sits halfway between the moved edge and where it was:
								// with size 2, the left column dragged from -1 to 0 and the right
								// at 1, width is 1, so crease x = 0 - (2 - 1) / 2 = -0.5 and its
								// UV x = (-0.5 - -1) / 2 = 0.25.
								vertices[i * 3 + 1].x = vertices[i * 3 + 0].x - (size - (vertices[i * 3 + 2].x - vertices[i * 3 + 0].x)) / 2.0f;
							}
							else
							{
								vertices[i * 3 + 1].x = vertices[i * 3 + 2].x + (size - (vertices[i * 3 + 2].x - vertices[i * 3 + 0].x)) / 2.0f;
							}
							uv[i * 3 + 1].x = (vertices[i * 3 + 1].x - initialVertices[i * 3].x) / size;
						}
						updateMesh(vertices, uv);
					}
					else if (state == FoldState.Horizontal)
					{
						// Same fold along y: the moving row is vertices vertOffset*3 to
						// vertOffset*3+2, the crease is the middle row 3-5, and its UV y is
						// measured from the kept bottom row.
						float offsetY = ray.origin.y - transform.position.y - initialVertices[vertOffset * 3].y;

						for (int i = 0; i < 3; i++)
						{
							vertices[vertOffset * 3 + i].y = initialVertices[vertOffset * 3 + i].y + offsetY;
							vertices[vertOffset * 3 + i].z = vertices[3 + i].z - 0.1f;
						}
						for (int i = 0; i < 3; i++)
						{
							if (vertOffset == 0)
							{
								vertices[3 + i].y = vertices[vertOffset * 3 + i].y - (size - (vertices[6 + i].y - vertices[i].y)) / 2.0f;
							}
							else
							{
								vertices[3 + i].y = vertices[6 + i].y + (size - (vertices[6 + i].y - vertices[i].y)) / 2.0f;
							}
							uv[3 + i].y = (vertices[3 + i].y - initialVertices[i].y) / size;
						}
						updateMesh(vertices, uv);
					}
				}
			}
		}

		void updateMesh(Vector3[] vertices, Vector2[] uv)
		{
			mesh.vertices = vertices;
			mesh.uv = uv;

			mesh.RecalculateBounds();
			mesh.RecalculateNormals();

			// Clearing sharedMesh before assigning the same mesh again makes the collider rebuild
			// from the changed vertices, so touches match the folded shape.
			meshCollider.sharedMesh = null;
			meshCollider.sharedMesh = mesh;
		}
	}
}
