// Stand-in for the plug-in namespace UI.Lorlevia.InfoController, which src imports but uses nothing from. A namespace
// exists in C# only through a type, so it holds one internal empty class.
namespace UI.Lorlevia.InfoController
{
    internal class NamespaceMarker
    {
    }
}
