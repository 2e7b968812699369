/*
 * Shows a chem entry's thumbnail and localized title; the detail text is left untouched.
 */
using UnityEngine;

public class ChempendiumContentPanelViewer : ContentPanelViewer {
	private SOChemContent chemContent;

	public void SetChemContent(SOChemContent content){
		chemContent = content;
		SetIcon(chemContent.thumbImage);
		SetTitle(chemContent.objectID);
	}
}
