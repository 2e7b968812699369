// Stand-in for the Unity engine's device and player settings (Screen, SleepTimeout, Cursor) and
// Handheld's movie player: a fixed 1920x1080 screen of unknown dpi; a movie is only logged.
namespace UnityEngine
{
    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static int width { get { return 1920; } }

        public static int height { get { return 1080; } }

        /// <summary>0: the dpi of this screen is not known.</summary>
        public static float dpi { get { return 0f; } }

        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }

    public enum FullScreenMovieControlMode { CancelOnInput = 2, Hidden = 3 }

    public static class Handheld
    {
        public static void PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode)
        {
            Debug.Log("PlayFullScreenMovie: " + path + " (" + controlMode + ")");
        }
    }
}
