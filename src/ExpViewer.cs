/*
 * Shows each experience value written to it in the assigned text label.
 */
using UnityEngine;
using Alriria.Core;
using UnityEngine.UI;

public class ExpViewer : MonoBehaviour {
	public Text ExpText;
	private int exp;

	public int Experience {
		set {
			this.exp = value;
			this.ExpText.text = this.exp.ToString();
		}
	}
}
