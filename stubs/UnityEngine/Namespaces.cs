// Stand-in for the engine namespaces UnityEngine.Serialization and UnityEngine.Analytics, which src
// imports but uses nothing from. A namespace exists in C# only through a type, so each holds one
// internal empty class.
namespace UnityEngine.Serialization
{
    internal class NamespaceMarker
    {
    }
}

namespace UnityEngine.Analytics
{
    internal class NamespaceMarker
    {
    }
}
