/*
 * Icon for one CharacterStatus, which swaps its Image sprite to match that status.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AvatarStatusObject : MonoBehaviour
{
    public List<Sprite> spriteList;

    CharacterStatus currStatus;

    public void setStatus(CharacterStatus status)
    {
        currStatus = status;
        // The enum's integer value is used as the list index, so spriteList must be ordered like
        // CharacterStatus and have an entry for each value that is used.
        GetComponent<Image>().sprite = spriteList[(int)currStatus];
    }

    public CharacterStatus getStatus()
    {
        return currStatus;
    }
}
