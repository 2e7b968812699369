// Stand-in for the game's copy of the standard-assets SmoothFollow script (global namespace): in
// LateUpdate the object eases towards target.position + positionOffset and, when lookAtTarget is set,
// turns to face target.position + lookAtOffset (eased when smoothLookAtTarget, at once otherwise). Once
// scale is set, the object's uniform scale eases towards it too. Without a target it stays where it is.
using UnityEngine;

public class SmoothFollow : MonoBehaviour
{
    public Transform target;
    public Vector3 positionOffset;
    public Vector3 lookAtOffset;
    public bool lookAtTarget;
    public bool smoothLookAtTarget = true;

    [SerializeField]
    private float damping = 5f;

    private float? targetScale;

    public float scale
    {
        get { return targetScale ?? transform.localScale.x; }
        set { targetScale = value; }
    }

    private void LateUpdate()
    {
        float step = damping * Time.deltaTime;
        if (targetScale.HasValue)
        {
            transform.localScale = Vector3.Lerp(transform.localScale, Vector3.one * targetScale.Value, step);
        }
        if (target == null) return;

        transform.position = Vector3.Lerp(transform.position, target.position + positionOffset, step);
        if (lookAtTarget)
        {
            var direction = target.position + lookAtOffset - transform.position;
            if (direction == Vector3.zero) return;
            var look = Quaternion.LookRotation(direction);
            transform.rotation = smoothLookAtTarget ? Quaternion.Slerp(transform.rotation, look, step) : look;
        }
    }
}
