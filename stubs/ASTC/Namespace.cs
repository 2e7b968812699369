// Stand-in for the plug-in namespace ASTC.UI, which src imports but uses nothing from. A namespace
// exists in C# only through a type, so it holds one internal empty class.
namespace ASTC.UI
{
    internal class NamespaceMarker
    {
    }
}
