// Stand-in for the plug-in namespace Michsky.UI.Zone, which src imports but uses nothing from. A namespace
// exists in C# only through a type, so it holds one internal empty class.
namespace Michsky.UI.Zone
{
    internal class NamespaceMarker
    {
    }
}
