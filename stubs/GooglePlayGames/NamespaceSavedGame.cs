// Stand-in for the Google Play Games plug-in's namespace GooglePlayGames.BasicApi.SavedGame, which src imports
// but uses nothing from. A namespace exists in C# only through a type, so it holds one internal empty class.
namespace GooglePlayGames.BasicApi.SavedGame
{
    internal class NamespaceMarker
    {
    }
}
