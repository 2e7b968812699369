/*
 * Passes the end of the pestle's enter and crush animations to the berry crushing controller,
 * which restarts its slider after either one.
 */
using UnityEngine;

namespace Alriria.ChemQuest.Minigame
{
    public class DefensePestleAnimationListener : MonoBehaviour
    {

        public MinigameDefenseBerryCrushingController manager;

        public void enterAnimationFinished()
        {
            manager.restartSlider();
        }

        public void crushAnimationFinished()
        {
            manager.restartSlider();
        }

    }
}
