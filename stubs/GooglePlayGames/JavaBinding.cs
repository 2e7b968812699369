// Stand-in for the Google Play Games plug-in's Java-binding types that src's Com/Google/Android/Gms files
// name in signatures: Status, PendingResult<R>, GoogleApiClient and Stats_LoadPlayerStatsResultObject.
// Nothing calls into them, so they declare no members.
namespace Com.Google.Android.Gms.Common.Api
{
    public class Status
    {
    }

    public class PendingResult<R>
    {
    }

    public class GoogleApiClient
    {
    }
}

namespace Com.Google.Android.Gms.Games.Stats
{
    public class Stats_LoadPlayerStatsResultObject
    {
    }
}
