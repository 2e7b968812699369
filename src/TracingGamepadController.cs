/*
 * Lets the gamepad play a line-tracing minigame by feeding simulated touches to the
 * LineTracingController on the same object. The active group is pulled each frame through the
 * GetCurrentGroup event, and nothing happens while that returns null or has no subscriber. Touches
 * are placed around the group's next point: Began on it, Moved offset from it by the input, and
 * Ended on it once input stops.
 */
using UnityEngine;
using GamepadInput;
using Alriria.Core;
using Alriria.ChemQuest.Minigame;

public class TracingGamepadController : MonoBehaviour {

    private GameObject lineTracingController;
    
    public delegate LineTracingGroup TracingGamepadControllerDelegate();
    public event TracingGamepadControllerDelegate GetCurrentGroup;

    Vector3 position;
    bool isFirstTouch = true;

    public LineTracingGroup currentGroup
    {
        get 
        {
            // With several subscribers, a multicast delegate call returns the last handler's
            // result.
            return GetCurrentGroup != null ? GetCurrentGroup() : null;
        }
    }

    void Awake()
    {
        lineTracingController = gameObject;
    }

    // Update is called once per frame
    void Update () 
    {
        if(currentGroup == null)
        {
            return;
        }
        var dpadAxis = GamePad.GetAxis(GamePad.Axis.Dpad,GamePad.Index.Any);
        var leftstickAxis = GamePad.GetAxis(GamePad.Axis.LeftStick, GamePad.Index.Any);
		var valX = Mathf.Clamp(dpadAxis.x + leftstickAxis.x,-1,1);
		var valY = Mathf.Clamp(dpadAxis.y + leftstickAxis.y,-1,1);
        Vector2 mouseInput = new Vector2(valX, valY);
        // Targets the point after currentPoint, so the group must have a next point for this index
        // to be valid.
        position = currentGroup.points[currentGroup.currentPoint + 1].transform.position;
        var screenPosition = Camera.main.WorldToScreenPoint(position);
        if(!mouseInput.Equals(Vector2.zero))
        {
            if(isFirstTouch)
            {
                isFirstTouch = false;
                lineTracingController.GetComponent<LineTracingController>().touchStateChanged(new TouchInput[]
                {
                    new TouchInput(0, screenPosition, TouchPhase.Began)
                });
            }
            else if(!isFirstTouch)
            {
                Vector3 changeVector = new Vector3(mouseInput.x, mouseInput.y, 0);
                // The offset is scaled by the distance to that next point: input x of 0.5 with a
                // distance of 4 places the touch 2 world units to the right of the point.
                Vector3 changePos = position +  changeVector * 1 * currentGroup.distanceToNextPoint[currentGroup.currentPoint + 1];
                screenPosition = Camera.main.WorldToScreenPoint(changePos);

                lineTracingController.GetComponent<LineTracingController>().touchStateChanged(new TouchInput[]
                {
                    new TouchInput(0, screenPosition, TouchPhase.Moved)
                });
            }
        }
        else
        {
            if(!isFirstTouch)
           {
               lineTracingController.GetComponent<LineTracingController>().touchStateChanged(new TouchInput[]
               {
                   new TouchInput(0, screenPosition, TouchPhase.Ended)
               });
           }

           isFirstTouch = true;
        }        
    }
}
