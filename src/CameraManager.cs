/*
 * Steers the SmoothFollow camera between exploration and battle framing and fades props that block
 * the view. battleStart spawns a decoy anchor near the combatant, then saves the exploration
 * offset before switching to the battle offset. The battleFocus overloads either tighten on the
 * decoy or swing onto one object. battleEnd and follow set a plain target and remove the decoy.
 * When no BattleManager instance exists, Update raycasts every 0.2 s toward the main character to
 * fade props and restore the ones no longer hit.
 */
using UnityEngine;
using System.Collections.Generic;
using Alriria.Core;

public class CameraManager : MonoBehaviour {
    public GameObject mainCharacter;
    public GameObject decoyObject;

    public LayerMask probsLayer;

    SmoothFollow smoothFollow;
    GameObject decoy;

    Vector3 battleCamPosOffset;
    Vector3 savedCamPosOffset;

    public Camera camHUD;

    List<GameObject> transparantObject;

    float currTime;
    float updateTime = 0.2f;

	void Awake () {
        // Cleared on wake; until other code assigns it, prop fading does nothing.
        mainCharacter = null;

        smoothFollow = GetComponent<SmoothFollow>();
	}

    void Start()
    {
        transparantObject = new List<GameObject>();
    }

    void Update()
    {
        currTime += Time.deltaTime;
        if (currTime > updateTime)
        {
            // The timer is reset to zero instead of reduced, so any time past 0.2 s is dropped.
            currTime = 0;
            blockTranspararent();
        }
    }

    public void createDecoy(GameObject targetObject)
    {
        Vector3 newPos = targetObject.transform.position;
        newPos.y++;
        decoy = Instantiate(decoyObject, newPos, Quaternion.identity) as GameObject;

        decoy.transform.rotation = targetObject.transform.rotation;
        // After the 320° yaw, the decoy's right side sets the battle camera direction, 20 units
        // out and 15.5 up. The -45° roll comes after the offset is taken, so it does not change
        // the offset.
        decoy.transform.Rotate(Vector3.up, 320f);

        battleCamPosOffset = decoy.transform.right * 20f;
        
        battleCamPosOffset.y = 15.5f;

        smoothFollow.lookAtOffset.y = -1.1f;

        decoy.transform.Rotate(Vector3.forward, -45f);
    }

    public void follow(GameObject targetFollow)
    {
        if (decoy != null)
        {
            decoy.GetComponent<BattleAreaController>().RemoveMe();
        }
        smoothFollow.target = targetFollow.transform;
    }

    public void battleStart(GameObject targetObject)
    {
        createDecoy(targetObject);
        battleDefault();
    }

    public void battleDefault()
    {

        // Saves whatever offset is current for battleEnd, so a second call during one battle would
        // save the battle offset instead.
        savedCamPosOffset = smoothFollow.positionOffset;

        smoothFollow.positionOffset = battleCamPosOffset;
        smoothFollow.target = decoy.transform;
    }

    public void battleFocus()
    {
        smoothFollow.positionOffset = battleCamPosOffset * 0.6f;
        smoothFollow.target = decoy.transform;
    }


    public void battleFocus(GameObject targetObject)
    {
        smoothFollow.positionOffset = targetObject.transform.forward * 10f;
        smoothFollow.positionOffset.y = 5f;
        smoothFollow.target = targetObject.transform;
    }

    public void battleEnd(GameObject targetObject)
    {
        smoothFollow.lookAtOffset = Vector3.zero;
        smoothFollow.positionOffset = savedCamPosOffset;
        smoothFollow.target = targetObject.transform;

        if(decoy != null) decoy.GetComponent<BattleAreaController>().RemoveMe();
    }

    void blockTranspararent()
    {
        if (mainCharacter == null) return;
        if (SingletonMonoBehaviour<BattleManager>.shared()) return;

        var dist = Vector3.Distance(mainCharacter.transform.position, transform.position);
        // The ray starts 10 units behind the camera and runs dist + 10, so it reaches as far as
        // the main character.
        RaycastHit[] hits = Physics.RaycastAll(transform.position - transform.forward * 10, transform.forward, dist + 10, probsLayer);

        int cnt = 0;

        // Starts as every previously faded prop. Props hit again are struck off, and whatever
        // remains afterwards gets restored. E.g. with A and B faded and hits B and C: C is added,
        // B stays faded and A is restored.
        var list = new List<GameObject>(transparantObject);

        foreach (RaycastHit hit in hits)
        {
            BasicProp prop = hit.transform.GetComponent<BasicProp>();
            if (prop == null)
            {
                prop = hit.transform.gameObject.AddComponent<BasicProp>();
            }

            if (prop == null)
            {
                continue;
            }

            if (!prop.removeOnCameraHit)
            {
                continue;
            }

            prop.setTransparent(true);
            if (!transparantObject.Contains(hit.transform.gameObject))
            {
                transparantObject.Add(hit.transform.gameObject);
            }
            else
            {
                list.Remove(hit.transform.gameObject);
            }
        }

        foreach (GameObject hit in list)
        {

            BasicProp prop = hit.transform.GetComponent<BasicProp>();
            if (prop == null)
            {
                prop = hit.transform.gameObject.AddComponent<BasicProp>();
            }

            if (!prop.removeOnCameraHit)
            {
                continue;
            }
            prop.setTransparent(false);
            transparantObject.Remove(hit.gameObject);
        }
    }
}
