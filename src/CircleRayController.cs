/*
 * Feeds inspector values into the shader of the first child renderer's material. Start sends all
 * of them. LateUpdate resends each float or flag only when it differs from the last value sent,
 * and sets both colours every frame.
 */
using UnityEngine;

public class CircleRayController : MonoBehaviour {
    
    public float progress;
    public float rimPower;
    public float rimWidth;
    public bool clockwise;

    public Color color;
    public Color rimColor;
    Material mat;

    float pProgress;
    float pRimPower;
    float pRimWidth;
    bool pClockwise;
    // Use this for initialization
    void Start () {
        // Renderer.material gives this renderer its own material instance, so changes touch only
        // this circle; _Clockwise receives 1 or 0.
        mat = GetComponentInChildren<Renderer>().material;
        mat.SetFloat("_Progress", progress);
        mat.SetFloat("_RimPower", rimPower);
        mat.SetFloat("_RimWidth", rimWidth);
        mat.SetFloat("_Clockwise", clockwise ? 1 : 0);

    }

    void LateUpdate()
    {
        if (pProgress != progress)
        {
            mat.SetFloat("_Progress", progress);
            pProgress = progress;
        }

        if (pRimPower != rimPower)
        {
            mat.SetFloat("_RimPower", rimPower);
            pRimPower = rimPower;
        }

        if (pRimWidth != rimWidth)
        {
            mat.SetFloat("_RimWidth", rimWidth);
            pRimWidth = rimWidth;
        }

        if (pClockwise != clockwise)
        {
            mat.SetFloat("_Clockwise", clockwise ? 1 : 0);
            pClockwise = clockwise;
        }

        mat.SetColor("_Color", color);
        mat.SetColor("_RimColor", rimColor);
    }
}
