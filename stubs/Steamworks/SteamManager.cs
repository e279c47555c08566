// Stand-in for Steamworks.NET's SteamManager sample (the MonoBehaviour that keeps Steam running): always initialised, runs the Steam callbacks each frame.
using UnityEngine;

public class SteamManager : MonoBehaviour
{
    static SteamManager instance;

    /// <summary>Always true; as in the sample, asking makes sure a SteamManager exists to run the callbacks.</summary>
    public static bool Initialized
    {
        get
        {
            if (instance == null) new GameObject("SteamManager").AddComponent<SteamManager>();
            return true;
        }
    }

    void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
    }

    void OnDestroy()
    {
        if (instance == this) instance = null;
    }

    void Update()
    {
        Steamworks.SteamAPI.RunCallbacks();
    }
}
