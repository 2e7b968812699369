// Stand-in for the Flurry analytics plug-in's Flurry service (namespace Analytics). Nothing is sent
// anywhere: a started session and each logged event are written to Debug.Log, unless the log level is
// None (value 0 of src's Analytics.LogLevel, whose values rise with verbosity).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Analytics
{
    public class Flurry : MonoSingleton<Flurry>, IAnalytics
    {
        private int logLevel = -1;
        private string apiKey;

        public void SetLogLevel(Enum level)
        {
            logLevel = Convert.ToInt32(level);
        }

        public void StartSession(string iOSApiKey, string androidApiKey)
        {
            apiKey = Application.platform == RuntimePlatform.Android ? androidApiKey : iOSApiKey;
            if (logLevel != 0) Debug.Log("Analytics session started: " + apiKey);
        }

        public void LogEvent(string eventName, Dictionary<string, string> parameters)
        {
            if (logLevel == 0) return;
            string values = parameters == null ? "" : string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value));
            Debug.Log("Analytics event: " + eventName + " {" + values + "}");
        }
    }
}
