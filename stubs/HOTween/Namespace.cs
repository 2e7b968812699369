// Stand-in for the plug-in namespace Holoville.HOTween, which src imports but uses nothing from. A namespace
// exists in C# only through a type, so it holds one internal empty class.
namespace Holoville.HOTween
{
    internal class NamespaceMarker
    {
    }
}
