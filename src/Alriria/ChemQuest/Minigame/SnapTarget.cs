/*
 * A slot that holds at most one DraggableSnapObject, with the sound played when an object settles
 * into it.
 */
using UnityEngine;

namespace Alriria.ChemQuest.Minigame
{
    public class SnapTarget : MonoBehaviour
    {
        public DraggableSnapObject currentObject;

        public MinigameSFXProfile snappedClip;

        /// <summary>
        /// An incoming object displaces the current occupant, which resetTarget sends back to its
        /// own initial slot.
        /// </summary>
        public void swapObject (DraggableSnapObject obj) {
            if (this.currentObject) {
                this.currentObject.resetTarget();
            }

            this.currentObject = obj;
        }

        /// <summary>
        /// Exchanges the occupants of two slots. Each occupant is sent to the other slot's
        /// position, and either slot may be empty.
        /// </summary>
        public void swapObject (SnapTarget other) {
            var current = other.currentObject;

            if (this.currentObject) {
                this.currentObject.setTarget(other);
            }
            if (current) {
                current.setTarget(this);
            }

            other.currentObject = this.currentObject;
            this.currentObject = current;
        }
    }
}
