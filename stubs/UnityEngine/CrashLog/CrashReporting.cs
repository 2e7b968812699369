// Stand-in for the engine's crash reporting (namespace UnityEngine.CrashLog). Init starts nothing: no
// crash is collected and no report leaves the machine.
namespace UnityEngine.CrashLog
{
    public static class CrashReporting
    {
        public static void Init(string cloudProjectId, string appVersion, string userMetadata)
        {
        }
    }
}
