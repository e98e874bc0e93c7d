/*
 * Builds the list of skins the save data has unlocked and applies one to the player. Start puts a
 * default Skin at index 0, then appends each configured skin whose id bit is set in gd.skins and
 * applies the one whose bit is in gd.activeSkin. SetSkin deactivates the previous skin, restores
 * or hides the base mesh and swaps the flicker material. SaveActiveSkin writes the choice back and
 * updates the changed-skins stat.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkinManager : MonoBehaviour 
{
	public static Skin activeSkin = new Skin();

	[Header("•Player")]
	[SerializeField] GameObject baseMesh;
	[SerializeField] PlayerDamageFlicker flicker;
	[Space]
	[Header("Skins Configuration")]
	[SerializeField] List<Skin> allSkins = new List<Skin>();
	public List<Skin> availableSkins = new List<Skin>();

	int index = 0;
	GameData gd;
	//╔═╦═════════════════════════════╗
	//║1║		BEHAVIOR CORE
	//╚═╩═════════════════════════════╝
	void Start()
	{
		flicker = GetComponent<PlayerDamageFlicker>();
		gd = GetGameData();

		Skin defSkin = new Skin();
		// Inserting at 0 keeps the default first even if availableSkins already holds inspector
		// entries; ResetSkin depends on index 0 being this default.
		availableSkins.Insert(0,defSkin);
		activeSkin = defSkin;

		foreach (Skin skin in allSkins)
		{
			skin.SetSkinActive(false);

			if ((gd.skins & (uint)skin.id) > 0)
			{
				availableSkins.Add(skin);

				if ((gd.activeSkin & (uint)skin.id) > 0)
				{
					index = availableSkins.IndexOf(skin);
					// If more than one skin's bit matches, the last matching skin in allSkins is
					// the one left applied.
					SetSkin(skin);
				}
			}
		}
	}

	GameData GetGameData()
	{
		GameData _gd;

		if (Singleton<GameMaster>.main != null)
		{
			_gd = Singleton<GameMaster>.main.LocalGameData;
		}
		else
		{
			// Without a GameMaster, data is read straight from the "data" save entry.
			_gd = SaveLoad.Load<GameData>("data");
		}

		return _gd;
	}

	//╔═╦═════════════════════════════╗
	//║4║    AUX FUNCTIONS
	//╚═╩═════════════════════════════╝
	public void NextSkin()
	{
		index ++;
		// Wraps back to the default skin after the last one; with three skins, index 2 steps to 0.
		if (index >= availableSkins.Count)
		{
			index = 0;
		}

		SetSkin( availableSkins[index] );
	}

	public void ResetSkin()
	{
		if (activeSkin == availableSkins[0])
			return;

		SetSkin(availableSkins[0]);
		index = 0;
	}

	public void SetSkin(Skin _skin)
	{
		if (activeSkin != null)
		{
			activeSkin.SetSkinActive(false);

			// The base mesh is re-enabled only if the outgoing skin had hidden it.
			if (activeSkin.hidePlayerBaseArt)
				baseMesh.SetActive(true);
		}

		activeSkin = _skin;

		activeSkin.SetSkinActive(true);

		if (_skin.hidePlayerBaseArt)
			baseMesh.SetActive(false);
		
		// Flicker Material
		if (flicker != null && activeSkin.flickerMaterial != null)
			flicker.mat = activeSkin.flickerMaterial;
	}

	public void SaveActiveSkin()
	{
    	gd.activeSkin = (uint)activeSkin.id;
    	// skinsUsed accumulates every saved skin's bit, and its bit count becomes the stat, so
    	// saving the same skin twice leaves the count unchanged.
    	gd.skinsUsed |= (uint)activeSkin.id;
		Singleton<GameMaster>.main.SaveGameData();

		// Analytics
		SendAnalytics();

		// ACHIEVEMENT
		if (Singleton<SteamAchievementsManager>.main != null)
		{
			Singleton<SteamAchievementsManager>.main.SetStatValue(SteamStats_APIname.stat_changedSkins, Utils.BitCount(gd.skinsUsed));
		}
	}

	//╔═╦═════════════════════════════╗
	//║3║    ANALYTICS
	//╚═╩═════════════════════════════╝
	void SendAnalytics()
	{
		// Analytics
		Dictionary<string,object> eventParameters = new Dictionary<string,object>();
		eventParameters.Add( "Chosen Skin", activeSkin.name );

		Utils.ReportCustomEvent("chosen_skin", eventParameters);
	}

}
