using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The live players and attractables of the loaded scene. Both lists are emptied when a scene
/// unloads, so no entry of an old scene survives a scene load.
/// </summary>
public static class SharedManager
{
    public static List<Transform> players = new List<Transform>();
    public static List<IAttractable> attractables = new List<IAttractable>();

    static SharedManager()
    {
        SceneManager.sceneUnloaded += scene =>
        {
            players.Clear();
            attractables.Clear();
        };
    }
}
