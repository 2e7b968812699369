/*
 * Maps each Chempendium page type to one of six content lists, which are filled in through public
 * fields. The chosen list goes to the item container, which lays out the entries and switches back
 * to list mode.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Define the type of the Chempendium
/// </summary>
public enum ChempendiumPageType {
    Orbs = 0,
    Petticles = 1,
    Races = 2,
    Countries = 3,
    Experiments = 4,
    Alcyons = 5
}

/// <summary>
/// Summary: This class serves as the main controller for Chempendium
/// </summary>
public class ChempendiumViewController : MonoBehaviour {
	public List<SOChemContent> races;
	public List<SOChemContent> orbs;
	public List<SOChemContent> countries;
	public List<SOChemContent> experiments;
	public List<SOChemContent> alcyons;
	public List<SOChemContent> petticles;

	public ChempendiumItemContainer itemListContainer;

	/// <summary>
	/// A value that matches no case leaves the container as it was.
	/// </summary>
	public void Show(ChempendiumPageType type) {
		switch (type) {
		case ChempendiumPageType.Alcyons:
			{
				// The container reuses its pooled entries, so a shorter list hides the extra
				// entries instead of destroying them.
				itemListContainer.Show (alcyons);
			}
			break;
		case ChempendiumPageType.Countries:
			{
				itemListContainer.Show (countries);
			}
			break;
		case ChempendiumPageType.Experiments:
			{
				itemListContainer.Show (experiments);
			}
			break;
		case ChempendiumPageType.Orbs:
			{
				itemListContainer.Show (orbs);
			}
			break;
		case ChempendiumPageType.Petticles:
			{
				itemListContainer.Show (petticles);
			}
			break;
		case ChempendiumPageType.Races:
			{
				itemListContainer.Show (races);
			}
			break;
		}
	}
}
