/*
 * Tab toggle that carries the mini-game type the potion menu matches when it is clicked.
 */
using UnityEngine;

public class PotionMakerToogleUpHandler : ToggleUpHandler {
	public MiniGameType miniGameType;
	private SOMiniGame potionMaker;

	public SOMiniGame PotionMaker {
		get{ return potionMaker; }
		set{ potionMaker = value; }
	}
}
