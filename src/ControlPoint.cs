/*
 * Tests one flag of the saved gamebools_01 bitmask and fires onTrueEvent or onFalseEvent. The test
 * runs in Awake, after Start's four-frame wait, or only when Check is called from outside,
 * depending on checkWhen. SaveBool sets that flag and saves the game data.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class ControlPoint : MonoBehaviour
{
	enum _Period {
		remote,
		awake,
		start
	}
	[Header ("•Check")]
	[EnumFlag ("Bool")]
	public GameBools01 boolToCheck;
	/// <summary>
	/// remote means neither Awake nor Start checks, so Check must be called from elsewhere.
	/// </summary>
	[SerializeField] _Period checkWhen = _Period.remote;

	[Header ("•Events")]
	[SerializeField] UnityEvent onTrueEvent;
	[SerializeField] UnityEvent onFalseEvent;
	
	void Awake () {
		if (checkWhen == _Period.awake) {
			Check ();
		}
	}

	IEnumerator Start () {
		yield return null;
		yield return null;
		yield return null;
		yield return null;

		if (checkWhen == _Period.start) {
			Check ();
		}
	}

	public void Check() {
		// Any overlap counts as true, so a boolToCheck with several bits set passes when at least
		// one of them is saved.
		if ((Singleton<GameMaster>.main.LocalGameData.gamebools_01 & (uint)boolToCheck) > 0) {
			onTrueEvent.Invoke ();
		} else {
			onFalseEvent.Invoke ();
		}
	}

	public void SaveBool() {
		Singleton<GameMaster>.main.LocalGameData.gamebools_01 = Singleton<GameMaster>.main.LocalGameData.gamebools_01 | (uint)boolToCheck;
		Singleton<GameMaster>.main.SaveGameData ();
	}
}
