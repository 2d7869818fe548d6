// Stand-in for the FlurryWin8SDK analytics library: records event names, sends nothing.
using System.Collections.Generic;

namespace FlurryWin8SDK
{
    public static class Api
    {
        public static readonly List<string> Events = new List<string>();

        public static void LogEvent(string eventName)
        {
            lock (Events) Events.Add(eventName);
        }
    }
}
