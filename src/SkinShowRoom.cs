/*
 * An interactable that opens the skin changer scene and shows hangers for unlocked skins other
 * than the one in use. Pressing Jump freezes the player, stores the coin count and the return flag
 * in save data, fades out and loads the skin changer after swapDelay. On Start, if the return flag
 * is set, the player is moved to spawnPoint, the camera is reset, and the flag is cleared and
 * saved, so the relocation happens once per return.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkinShowRoom : ButtonInteractable
{
	[SerializeField] CameraPoint cameraPoint;
	[SerializeField] string sceneSkinChangerName;
	[SerializeField] bool returnToLevel00;
	[Header("Player Spawner")]
	[SerializeField] Transform spawnPoint; 
	bool isActive;
	Coroutine _co;

	[SerializeField] float swapDelay = 1f;
	[Header("Showing Hangers")]
	[SerializeField] List<SkinHanger> hangers = new List<SkinHanger>();

	//╔═╦═════════════════════════════╗
	//║1║		BEHAVIOR CORE
	//╚═╩═════════════════════════════╝
	IEnumerator Start()
	{
		// Wait for other enables
		yield return null;

		// RETURN FROM SKIN CHANGER
		// Re-locate player to spawn point
		if (Singleton<GameMaster>.main != null && ((Singleton<GameMaster>.main.LocalGameData.gamebools_01 & (uint)GameBools01.skinEnablerPopup) > 0))
		{
			Transform player = GameObject.FindGameObjectWithTag("Player").transform;
			player.SetParent(null);
			player.position = spawnPoint.position;
			player.rotation = spawnPoint.rotation;

			Singleton<CameraView>.main.HardReset();

			// XOR clears the bit here because the enclosing check has just shown it is set.
			Singleton<GameMaster>.main.LocalGameData.gamebools_01 ^= (uint)GameBools01.skinEnablerPopup; 
			Singleton<GameMaster>.main.SaveGameData(); 
		}

		// Update Showing Hangers
		UpdateShowingHangers();
	}

	protected override void InputManager()
	{
		if (Input.GetButtonDown("Jump"))
		{
			// ButtonEndInteraction is empty, so a second press does nothing while the scene loads.
			if (!isActive)
			{
				ButtonStartInteraction();
			}
			else
			{
				ButtonEndInteraction();
			}
		}
	}


	public override void ButtonStartInteraction()
	{
		// Set last action to PREVENT multiple buttons from being pressed simultaneously
		lastAction = Time.time + 1f;
		isActive = true;
		cameraPoint.StartShot();
		Singleton<GameMaster>.main.StaticPlayer = true;
		Singleton<ContextControl>.main.Remove(actionStart, button);

		if (_co != null)
			StopCoroutine(_co);
		_co = StartCoroutine(CallSkinChangerScene());

		onStartInteractionEvent.Invoke();
	}
	public override void ButtonEndInteraction() 
	{
	}

	IEnumerator CallSkinChangerScene()
	{
		//GameData
		uint gamebools = Singleton<GameMaster>.main.LocalGameData.gamebools_01;

		// Decides whether SkinChanger.CallScene later goes to level 00 (bit set) or to the home
		// scene (bit cleared).
		if (returnToLevel00)
	    	gamebools |= (uint)GameBools01.skinEnablerPopup;
	    else
	    	gamebools &= ~(uint)GameBools01.skinEnablerPopup;

	    Singleton<GameMaster>.main.LocalGameData.spks = Singleton<GameMaster>.main.Coins;
	    Singleton<GameMaster>.main.LocalGameData.gamebools_01 = gamebools;
		Singleton<GameMaster>.main.SaveGameData();
		Singleton<GameMaster>.main.cutoff.CutOut();

		yield return new WaitForSeconds(swapDelay);

		// ANALYTICS
		Utils.ReportCustomEvent("Opened Skin Changer");

		Utils.CallScene(sceneSkinChangerName);
	}

	void UpdateShowingHangers()
	{
		uint skins = 0, useSkin = 0;

		if (Singleton<GameMaster>.main != null)
		{
			skins = Singleton<GameMaster>.main.LocalGameData.skins;
			useSkin = Singleton<GameMaster>.main.LocalGameData.activeSkin;
		}
		else if (SaveLoad.HasData("data"))
		{
			GameData gd = SaveLoad.Load<GameData>("data");
			skins = gd.skins;
			useSkin = gd.activeSkin;
		}
		else
			return;

		for (int i = 0; i < hangers.Count; i++)
		{
			// A hanger shows only if its skin bit is unlocked and its id is not the saved active
			// skin; the useSkin comparison is exact equality, not a bit test.
			hangers[i].gameObject.SetActive( (skins & (uint)hangers[i].id) != 0 && ((uint)hangers[i].id != useSkin) );
		}
	}
}
