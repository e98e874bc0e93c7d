/*
 * Debug harness for SaveLoad. In Awake it loads the named GameData file when one exists. F1 saves
 * the inspector's GameData, F2 reloads it and copies the entry for levelID into levelData, and F3
 * deletes the file.
 */
using UnityEngine;

public class SaveLoadTester : MonoBehaviour
{
    [Header("Game Data")]
    [SerializeField] public string gameDataFileName;
    [SerializeField] public GameData gameData;

    [Header("Level Data")]
    [SerializeField] public int levelID;
    [SerializeField] public LevelData levelData;

    void Awake ()
    {
        if (SaveLoad.HasData(gameDataFileName)) {
            gameData = SaveLoad.Load<GameData>(gameDataFileName);

        } else {
            Debug.Log("No data to Load.");
        }
    }

    void Update ()
    {
        if (Input.GetKeyDown(KeyCode.F1)) {
            SaveLoad.Save(gameData, gameDataFileName);
        }

        if (Input.GetKeyDown(KeyCode.F2)) {
            if (SaveLoad.HasData(gameDataFileName)) {
                gameData = SaveLoad.Load<GameData>(gameDataFileName);

                // levelData is left unchanged when the key is missing, so it can still show a
                // previously loaded level.
                if (gameData.levels.ContainsKey(levelID)) {
                    levelData = gameData.levels[levelID];
                } else {
                    Debug.Log("No levelData found with this ID");
                }

            } else {
                Debug.Log("No gameData available");
            }
        }

        if (Input.GetKeyDown(KeyCode.F3)) {
            SaveLoad.Clear(gameDataFileName);
        }
    }
}
