/*
 * Holds a reference to a UI Text named PPText and has no behaviour of its own.
 */
using UnityEngine.UI;

public class PetticlePointViewer : UnityEngine.MonoBehaviour
{
    public Text PPText;
}
