/*
 * Draws a simple IMGUI dialog from DialogController events. The start and end events switch
 * drawing on and off. Each text phase stores the localized line and its choices, which OnGUI reads
 * every frame.
 */
using UnityEngine;
using System.Collections.Generic;
using Alriria.Core;
using Alriria.Core.Controller;
using SmartLocalization;

public class DialogGUI : MonoBehaviour 
{	
	private bool isShowing;
	private string text;
	private List<SODialog> choices;
	
	private void Start()
	{
		Singleton<DialogController>.shared().events.onStarted += onStarted;
		Singleton<DialogController>.shared().events.onEnded += onEnded;
		Singleton<DialogController>.shared().events.onTextPhase += onTextPhase;
	}
	
	private void onStarted (DialogData data) 
	{
		isShowing = true;
	}
	
	private void onEnded (DialogData data) 
	{
		isShowing = false;
	}
	
	private void onTextPhase (DialogData data) 
	{
		text = LanguageManager.Instance.GetTextValue(data.text);
		choices = data.choices;
	}
	
	private void OnGUI()
	{
		if (!isShowing) return;
		
		GUI.skin.box.wordWrap = true;
		GUI.skin.button.wordWrap = true;
		
		float w = 500;
		float h = 70;
		
		GUI.Box(new Rect(Screen.width/2- w/2, Screen.height - h, w, h), text);
		
		// No choices means a single Continue button. Otherwise there is one button per choice,
		// stacked upward above the box.
		if (choices == null)
		{
			if (GUI.Button(new Rect(0, Screen.height - 20, 200, 20),"Continue"))
			{
				Singleton<DialogController>.shared().ContinueDialog();
			}
		}
		else 
		{	
			int x = 0;
			foreach (SODialog choice in choices)
			{
				// The pre-increment puts the first choice at screen height minus 155 and the
				// second at minus 210, so each choice sits 55 pixels higher than the one before.
				if (GUI.Button(new Rect(0, Screen.height - 100 - ++x * 55, 400, 50), LanguageManager.Instance.GetTextValue(choice.dialogText)))
				{
					Singleton<DialogController>.shared().ContinueDialog(choice, choice.nextDialog);
				}
			}
		}
	}
	
	private void Update()
	{
		
	}
	
}
