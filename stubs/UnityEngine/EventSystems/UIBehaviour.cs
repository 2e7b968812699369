// Stand-in for the Unity UI package's UIBehaviour (UnityEngine.EventSystems): the base of every UI
// component, a MonoBehaviour whose lifecycle messages the UI components override.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }

        protected virtual void OnEnable() { }

        protected virtual void OnDisable() { }
    }
}
