/*
 * Draws a stretched connector sprite from this pointer (target1) to target2. StartConnection
 * creates a dummy pointer and the connector as siblings under this object's parent, applies the
 * pointer status to all three, and enables the per-frame layout in Update. MovePointer either
 * retargets target2 to a real GameObject, which hides the dummy, or moves the shown dummy to a
 * world position. StopConnection restores target1's default status, destroys both spawned objects
 * and reports which mode was last used.
 */
using UnityEngine;

public class BattlePointerController : MonoBehaviour
{

    public GameObject target1;
    public GameObject target2;
    public GameObject targetDummy;
    public GameObject connector;
    public GameObject connectorObject;
    public GameObject pointerObject;
    public PetticleController petticleControllerDelegate;

	/// <summary>
	/// Update does nothing until StartConnection sets this flag, and it stops again after
	/// StopConnection.
	/// </summary>
	private bool isConnected;

    private void Awake()
    {
        isConnected = false;
        target1 = this.gameObject;
    }

    private void Update()
    {
        if (!isConnected)
        {
            return;
        }

        if (target2 == null)
        {
            // A null target, such as after a move onto a Petticle-tagged object, collapses the
            // connector to zero scale.
            connector.transform.localScale = Vector3.zero;
            return;
        }

        Vector3 positionDirection = (target2.transform.position - target1.transform.position);
        positionDirection.Normalize();
        // The height difference is dropped so the end points are offset only in the ground plane.
        positionDirection.y = 0;
        // This treats 100 sprite pixels as one world unit. A sprite 200 px wide gives a radius of
        // 200 × 0.28 / 100 = 0.56 units, so the line starts at the sprite's edge rather than its
        // centre.
        float characterRadius = target1.GetComponent<SpriteRenderer>().sprite.rect.width * 0.28f / 100;
        Vector3 pointOnCharacter1 = target1.transform.position + positionDirection * characterRadius;
        Vector3 pointOnCharacter2 = target2.transform.position - positionDirection * characterRadius;
        float distance = Vector3.Distance(pointOnCharacter1, pointOnCharacter2);
        // The connector's x scale is the gap divided by its own sprite width in units. A 3-unit
        // gap with a 150 px sprite gives 3 / 1.5, so the scale is 2.
        float sizeConstant = connector.GetComponentInChildren<SpriteRenderer>().sprite.rect.width / 100;

        // When the two centres are closer than 0.3 of target1's sprite width, the line is hidden
        // instead of drawn with a tiny or inverted length.
        if(Vector3.Distance(target1.transform.position, target2.transform.position) < target1.GetComponent<SpriteRenderer>().sprite.rect.width * 0.3 / 100)
        {
			connector.transform.localScale = Vector3.zero;
        }
        else
        {
            Vector3 w;
            w = new Vector3(distance / sizeConstant, 1, 1);
            connector.transform.localScale = w;
        }

        // The connector is centred between the two centres, aimed at the far edge point, and then
        // turned twice by 90 degrees to lay the flat sprite along that direction.
        connector.transform.position = (target2.transform.position + target1.transform.position) / 2;
        connector.transform.LookAt(pointOnCharacter2);
        connector.transform.Rotate(Vector3.up, 90);
        connector.transform.Rotate(Vector3.right, 90);
    }

    public GameObject StartConnection(BattlePointerStatus pointerStatus, bool comboMode = false)
    {
        // Both spawned objects are parented to this object's parent with the same (90, 330, 0)
        // local rotation. Calling this again replaces the references without destroying the
        // earlier objects.
        targetDummy = Instantiate(pointerObject, Vector3.zero, Quaternion.identity) as GameObject;
        targetDummy.GetComponent<Transform>().SetParent(this.gameObject.transform.parent.transform, false);
        targetDummy.GetComponent<Transform>().localPosition = Vector3.zero;
        targetDummy.GetComponent<Transform>().localRotation = Quaternion.Euler(new Vector3(90,330,0));
        connector = Instantiate(connectorObject, Vector3.zero, Quaternion.identity) as GameObject;
        connector.GetComponent<Transform>().SetParent(this.gameObject.transform.parent.transform, false);
        connector.GetComponent<Transform>().localRotation = Quaternion.Euler(new Vector3(90, 330, 0));
        connector.GetComponent<Transform>().localPosition = Vector3.zero;
        connector.GetComponent<Transform>().localScale = Vector3.zero;

        target1.GetComponent<BattlePointerObject>().SetPointerStatus(pointerStatus);
        targetDummy.GetComponent<BattlePointerObject>().SetPointerStatus(pointerStatus);
        connector.GetComponent<BattlePointerLine>().SetPointerStatus(pointerStatus);
        
        target2 = targetDummy;
        isConnected = true;

        // Returns the parent, which holds this pointer together with the dummy and connector.
        return transform.parent.gameObject;
    }

    public void MovePointer(GameObject targetObject)
    {
        // Pointing at a real object hides the dummy. StopConnection reads that hidden state later.
        if(targetDummy.activeSelf)
        {
            targetDummy.SetActive(false);
        }
        GameObject realTargetObject = null;
        if (targetObject.tag == "Petticle")
        {
            
        }
        else if (targetObject.tag == "Enemy")
        {
            // An enemy is targeted through its own pointer object, not through its root.
            realTargetObject = targetObject.GetComponent<BattleObjectMobs>().battlePointerObject.gameObject;
        }
        else
        {
            realTargetObject = targetObject;
        }

        if (target2 != realTargetObject)
        {
            target2 = realTargetObject;
        }
    }

    /// <summary>
    /// Free-position mode shows the dummy again, makes it the target and raises it 0.05 units so it
    /// sits just above the given point.
    /// </summary>
    public void MovePointer(Vector3 position)
    {
        if(!targetDummy.activeSelf)
        {
            targetDummy.SetActive(true);
            target2 = targetDummy;
        }
        this.target2.transform.position = position + new Vector3(0,0.05f,0);
    }

	public bool StopConnection()
    {
        bool isPlayer = false;
        isConnected = false;
        target1.GetComponent<BattlePointerObject>().ResetStatus();
        // The result is true when the dummy is hidden, meaning the pointer last ended on a
        // GameObject rather than a free position.
        if(!targetDummy.activeSelf)
        {
            isPlayer = true;
        }


        Destroy(targetDummy);
        Destroy(connector);

        return isPlayer;
    }
}
