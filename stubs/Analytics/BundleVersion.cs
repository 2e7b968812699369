// Stand-in for the Flurry analytics plug-in's BundleVersion (namespace Analytics): the game's version,
// here the version of the game's assembly.
using System;
using System.Linq;
using System.Reflection;

namespace Analytics
{
    public static class BundleVersion
    {
        public static string GetVersion()
        {
            var game = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == "Game")
                ?? Assembly.GetEntryAssembly();
            return game.GetName().Version.ToString();
        }
    }
}
