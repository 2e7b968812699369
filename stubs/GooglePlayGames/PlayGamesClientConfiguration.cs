// Stand-in for the Google Play Games plug-in's PlayGamesClientConfiguration and its Builder
// (namespace GooglePlayGames.BasicApi): the configuration handed to PlayGamesPlatform.InitializeInstance.
namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration();
            }
        }
    }
}
