// Stand-in for the shadow projector plug-in's GlobalProjectorManager (global namespace): holds the culling
// mode of the projected shadows. Nothing is drawn.
public class GlobalProjectorManager
{
    public enum ProjectionCulling { ProjectorBounds }

    public static ProjectionCulling GlobalShadowCullingMode { get; set; }
}
