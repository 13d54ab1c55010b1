// Stand-in for the ad/analytics SDK's Android plugin: it records and prints each call and sends
// nothing.
using System.Collections.Generic;

namespace IgaworksUnityAOS
{
    public static class IgaworksUnityPluginAOS
    {
        /// The calls made since the start, e.g. "startSession" or "retention:connect".
        public static readonly List<string> calls = new List<string>();

        static void Record(string call)
        {
            calls.Add(call);
            UnityEngine.Host.Print("[analytics] " + call);
        }

        public static void InitPlugin()
        {
            Record("InitPlugin");
        }

        public static class Common
        {
            public static void startApplication()
            {
                Record("startApplication");
            }

            public static void startSession()
            {
                Record("startSession");
            }

            public static void endSession()
            {
                Record("endSession");
            }
        }

        public static class Adbrix
        {
            public static void retention(string activityName)
            {
                Record("retention:" + activityName);
            }
        }
    }
}
