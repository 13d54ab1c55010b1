/*
 * Ties the plugin session to the application lifecycle: Awake initializes the plugin, starts the
 * application and a session, and reports a "connect" retention event. Pausing ends the session,
 * resuming starts a new one, and quitting ends it.
 */
using UnityEngine;

using IgaworksUnityAOS;

class AdBrixSession : MonoBehaviour 
{
	void Awake()
	{
        IgaworksUnityPluginAOS.InitPlugin();
        IgaworksUnityPluginAOS.Common.startApplication();
        IgaworksUnityPluginAOS.Common.startSession();
        IgaworksUnityPluginAOS.Adbrix.retention("connect");
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            IgaworksUnityPluginAOS.Common.endSession();
        }
        else
        {
            IgaworksUnityPluginAOS.Common.startSession();
        }
    }

    void OnApplicationQuit()
    {
        IgaworksUnityPluginAOS.Common.endSession();
    }
}
