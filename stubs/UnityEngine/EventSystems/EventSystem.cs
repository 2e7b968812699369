// Stand-in for the Unity UI package's EventSystem (UnityEngine.EventSystems): the active event system
// and the selected UI object. There is no pointer input, so no pointer is ever over a UI object.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> enabledSystems = new List<EventSystem>();

        [System.NonSerialized]
        private GameObject selected;
        [System.NonSerialized]
        private GameObject previous;

        public static EventSystem current
        {
            get { return enabledSystems.Count > 0 ? enabledSystems[0] : null; }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            enabledSystems.Add(this);
        }

        protected override void OnDisable()
        {
            enabledSystems.Remove(this);
            base.OnDisable();
        }

        public GameObject currentSelectedGameObject
        {
            get { return selected; }
        }

        public GameObject lastSelectedGameObject
        {
            get { return previous; }
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            if (selected == this.selected) return;
            previous = this.selected;
            this.selected = selected;
        }

        public bool IsPointerOverGameObject(int pointerId)
        {
            return false;
        }
    }
}
