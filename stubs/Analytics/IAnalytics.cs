// Stand-in for the Flurry analytics plug-in's IAnalytics interface (namespace Analytics): the calls
// src/FlurryAnalyticsController.cs makes on the analytics service. The plug-in's LogLevel enum lives in
// src/Analytics/AnalyticsEnums.cs, which the stand-ins cannot see, so SetLogLevel takes it as an Enum.
using System;
using System.Collections.Generic;

namespace Analytics
{
    public interface IAnalytics
    {
        void SetLogLevel(Enum level);

        void StartSession(string iOSApiKey, string androidApiKey);

        void LogEvent(string eventName, Dictionary<string, string> parameters);
    }
}
