/*
 * Base class for objects MinigameManager can grab: startTouched receives the hit point,
 * touchStateChanged receives later input, and endTouched runs on release. A Collider2D is required
 * so the raycasts can find the object.
 */
using UnityEngine;

using Alriria.Core;

namespace Alriria.ChemQuest.Minigame
{
    [RequireComponent(typeof(Collider2D))]
    public abstract class TouchableObject : MonoBehaviour, IInputManagerDelegate
    {
        protected Vector3 focusPoint = Vector3.zero;

        public Vector3 getFocusPoint () {
            return this.focusPoint;
        }

        public abstract void startTouched (Vector3 touchedAt);
        public abstract void endTouched ();
        public abstract void touchStateChanged (TouchInput[] touches);
    }
}
