// Stand-in for the usual Steamworks companion component: starts the local client and raises its callbacks each frame.
using Steamworks;
using UnityEngine;

public class SteamManager : MonoBehaviour
{
    public static bool Initialized => SteamAPI.running;

    void Awake() => SteamAPI.Init();

    void Update() => SteamAPI.RunCallbacks();
}
