// Stand-in for the Unity UI package's Toggle and ToggleGroup (UnityEngine.UI): a toggle holds its
// state and fires onValueChanged when it changes; turning one on turns the others of its group off.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Toggle : Selectable
    {
        private bool on;
        private ToggleGroup toggleGroup;

        public UnityEvent<bool> onValueChanged { get; set; } = new UnityEvent<bool>();

        public ToggleGroup group
        {
            get { return toggleGroup; }
            set
            {
                if (toggleGroup != null) toggleGroup.Unregister(this);
                toggleGroup = value;
                if (toggleGroup != null && isActiveAndEnabled)
                {
                    toggleGroup.Register(this);
                    if (on) toggleGroup.TurnOthersOff(this);
                }
            }
        }

        public bool isOn
        {
            get { return on; }
            set
            {
                if (on == value) return;
                on = value;
                // This stub has no allowSwitchOff, so the last toggle of a group can be switched
                // off, leaving none on. Unity's ToggleGroup, by default, turns that toggle back
                // on.
                if (on && toggleGroup != null) toggleGroup.TurnOthersOff(this);
                onValueChanged.Invoke(on);
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (toggleGroup != null) toggleGroup.Register(this);
        }

        protected override void OnDisable()
        {
            if (toggleGroup != null) toggleGroup.Unregister(this);
            base.OnDisable();
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        [System.NonSerialized]
        private List<Toggle> toggles = new List<Toggle>();

        internal void Register(Toggle toggle)
        {
            if (!toggles.Contains(toggle)) toggles.Add(toggle);
        }

        internal void Unregister(Toggle toggle)
        {
            toggles.Remove(toggle);
        }

        internal void TurnOthersOff(Toggle toggle)
        {
            foreach (var t in toggles.ToArray())
            {
                if (t != toggle) t.isOn = false;
            }
        }

        public IEnumerable<Toggle> ActiveToggles()
        {
            return toggles.Where(t => t.isOn).ToArray();
        }

        public void SetAllTogglesOff()
        {
            foreach (var t in toggles.ToArray()) t.isOn = false;
        }
    }
}
