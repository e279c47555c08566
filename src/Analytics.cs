/*
 * Sends analytics through one scene component. Awake stores it in the static instance, passes the
 * version number to its ga field, logs a block of hardware details and sets the platform tag. The
 * static Event overloads then forward each name to ga, prefixed with that tag. Awake must run
 * before any Event call, because each overload dereferences instance.
 */
using UnityEngine;

public class Analytics : MonoBehaviour
{
    public GoogleAnalytics ga;

 
    public static Analytics instance = null;
    private static string os = null;
    public static bool scenarioCreatedOrLoaded;
    
    private void Awake()
    {
        instance = this;
        ga.appVersion = "" + ScenarioCreatorAPI.m_VersionNumber;

        string debugInfo = "Plague Inc. Evolved Scenario Creator Version " + ScenarioCreatorAPI.m_VersionNumber + "\n";
        debugInfo += "OS: " + SystemInfo.operatingSystem + "\n";
        debugInfo += "Processor: " + SystemInfo.processorType + " Count: " + SystemInfo.processorCount + "\n";
        debugInfo += "Graphics: " + SystemInfo.graphicsDeviceID + "/" + SystemInfo.graphicsDeviceName + "/" +
                     SystemInfo.graphicsDeviceVendor + "/" + SystemInfo.graphicsDeviceVersion + "/" +
                     SystemInfo.graphicsMemorySize + "/" + SystemInfo.graphicsPixelFillrate +
                     " Shader: " + SystemInfo.graphicsShaderLevel + "\n";
        debugInfo += "Memory: system - " + SystemInfo.systemMemorySize + " graphics - " + SystemInfo.graphicsMemorySize +
                     "\n";

        Debug.Log("System Info:\n" + debugInfo);

		os = "PC";
    }

	public static void Event(string name, bool addOS = true)
	{
        // A name-only event goes to LogScreen rather than LogEvent, so it is recorded as a screen
        // view; "Start" is sent as "PC Start".
        instance.ga.LogScreen(os + " " + name);
	}

	public static void Event (string name, string param, bool addOS = true)
	{
		instance.ga.LogEvent(os + " " + name, param);
	}

    public static void Event(string name, int val, bool addOS = true)
    {
        instance.ga.LogEventValue(os + " " + name, val);
    }
}
