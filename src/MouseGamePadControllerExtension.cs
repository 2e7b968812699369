/*
 * Adds console-only focus handling to the gamepad pointer. Each frame, after the base pointer
 * logic, nextButton is selected in the EventSystem while the visible pointer lies over it and the
 * button is interactable; otherwise the selection is cleared.
 */
using UnityEngine;
using UnityEngine.UI;
using Alriria.Core;
using GamepadInput;
using System;
using UnityEngine.EventSystems;

public class MouseGamePadControllerExtension : MouseGamePadController {
    public Button nextButton;
    // Update is called once per frame
    void Update () 
	{
		MouseAccessibility(MouseInput());
		MouseUpdate(MouseInput());

        if(InputManager.shared().isOnConsole)
        {
            if(nextButton.interactable && isMouseAccessible)
            {
                var rectTransform = nextButton.GetComponent<RectTransform>();
                // The button's screen rectangle is its pivot position plus its local rect offset
                // scaled by lossyScale: position x 500, rect x -50, width 100 and scale 1 give 450
                // to 550.
                var rect = new Rect(rectTransform.position.x + rectTransform.rect.x*rectTransform.lossyScale.x,
                    rectTransform.position.y + rectTransform.rect.y*rectTransform.lossyScale.y,
                    rectTransform.rect.width*rectTransform.lossyScale.x, rectTransform.rect.height*rectTransform.lossyScale.y);
                if(rect.Contains(GetComponent<RectTransform>().position))
                {
                    EventSystem.current.SetSelectedGameObject(nextButton.gameObject);
                }
                else
                {
                    EventSystem.current.SetSelectedGameObject(null);
                }
            }
            else
            {
                EventSystem.current.SetSelectedGameObject(null);
            }
        }
	}

    void DrawQuad(Rect position, Color color) {
       // A one-pixel texture of the colour becomes the box skin background, so the box draws
       // filled; GUI calls like this only work inside OnGUI.
       Texture2D texture = new Texture2D(1, 1);
       texture.SetPixel(0,0,color);
       texture.Apply();
       GUI.skin.box.normal.background = texture;
       GUI.Box(position, GUIContent.none);
    }
}
