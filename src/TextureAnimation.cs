using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays named sequences of textures on this object's Renderer, e.g. the faces of a character.
/// The first sequence plays until setAnimation picks another.
/// </summary>
public class TextureAnimation : MonoBehaviour {

	[System.Serializable]
	public class Sequence {
		public string name;
		public Texture[] frames;
		public float framesPerSecond = 10f;
		public bool loop = true;
	}

	public List<Sequence> animations = new List<Sequence>();

	private Renderer textureRenderer;
	private Sequence current;
	private float time;

	void Awake() {
		textureRenderer = GetComponent<Renderer>();
	}

	void Start() {
		if (current == null && animations.Count > 0) {
			setAnimation(animations[0].name);
		}
	}

	/// <summary>
	/// Restarts from the first frame; an unknown name is logged and the current sequence keeps
	/// playing.
	/// </summary>
	public void setAnimation(string animationName) {
		Sequence next = animations.Find(a => a.name == animationName);
		if (next == null) {
			Debug.LogWarning("TextureAnimation has no animation named " + animationName);
			return;
		}
		current = next;
		time = 0f;
		showFrame();
	}

	void Update() {
		if (current != null) {
			time += Time.deltaTime;
			showFrame();
		}
	}

	void showFrame() {
		if (current.frames.Length == 0) {
			return;
		}
		int frame = (int)(time * current.framesPerSecond);
		frame = current.loop ? frame % current.frames.Length : Mathf.Min(frame, current.frames.Length - 1);
		textureRenderer.material.mainTexture = current.frames[frame];
	}
}
