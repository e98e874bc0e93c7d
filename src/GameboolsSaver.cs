/*
 * Sets one more flag in the game master's gamebools_01 with a bitwise OR, keeping the other flags,
 * then saves.
 */
using UnityEngine;

public class GameboolsSaver : MonoBehaviour {

	[SerializeField]
	private GameBools01 gameBoolToSave;

	public void SaveGameBool ()
	{
		Singleton<GameMaster>.main.LocalGameData.gamebools_01 = Singleton<GameMaster>.main.LocalGameData.gamebools_01 | ( uint ) gameBoolToSave;
		Singleton<GameMaster>.main.SaveGameData ();
	}

}
