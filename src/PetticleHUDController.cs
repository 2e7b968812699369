/*
 * Battle HUD that also shows action points as text, for example "2 / 5".
 */
using UnityEngine;
using TMPro;

public class PetticleHUDController : BattleStatisticHUDController
{
    public TextMeshProUGUI actionPointText;

    public void SetActionPoint(int count, int max)
    {
        actionPointText.text = count.ToString() +" / "+ max.ToString();
    }
}
