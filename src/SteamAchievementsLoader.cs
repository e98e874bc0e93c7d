using System.Collections.Generic;
using UnityEngine;

using Steamworks;

// Loads achievement UI element
// and create them in the local object
// The Steam API Manager builds the UI with this information

public class SteamAchievementsLoader : MonoBehaviour
{
	[SerializeField] GameObject container; // this is the achievment list
	[SerializeField] GameObject UIAchivementObjPrefab;
	[SerializeField] List<AchievementOnbject> allAchievements;

	protected Callback<UserStatsReceived_t> m_userStatsReceived;
	protected Callback<UserAchievementIconFetched_t> m_userAchievementIconFetched;

	/// <summary>
	/// Steam can send stats callbacks more than once; only the first builds the list, so no entries
	/// are duplicated.
	/// </summary>
	bool callback_called;

	//╔═╦═════════════════════════════╗
	//║1║		BEHAVIOR CORE
	//╚═╩═════════════════════════════╝
	void Start()
	{
		if (!SteamManager.Initialized) 
		{
			Debug.Log("[SteamAchievementsLoader] SteamManager is not initialized");
			return;
		}
        
        // Icons that are not cached yet arrive through this callback, which then builds the entry.
        m_userAchievementIconFetched = Callback<UserAchievementIconFetched_t>.Create(OnUserAchievementIconFetched);
        m_userStatsReceived = Callback<UserStatsReceived_t>.Create(OnUserStatsReceived);

		SteamUserStats.RequestCurrentStats();
	}

    void OnUserStatsReceived(UserStatsReceived_t pCallback)
    {      
    	Debug.Log("[UserStatsReceived] Callback");
		if (callback_called)
		{
			return;
		}
		else
		{
			callback_called = true;
		}

        for (int i = 0; i < allAchievements.Count; i++)
		{
			CreateAchievementObject( allAchievements[i] );
		}
    }

    void OnUserAchievementIconFetched(UserAchievementIconFetched_t pCallback)
    {
		Debug.Log("[UserAchievementIconFetched] Callback - " + pCallback.m_rgchAchievementName);
		for (int i = 0; i < allAchievements.Count; i++)
		{
			AchievementOnbject _object = allAchievements[i];
			if (_object.sku.ToString().Equals( pCallback.m_rgchAchievementName ))
			{
				// Successfully loaded an image. Now create achievement 
				CreateAchievementObject(allAchievements[i]);
			}
		}
    }

	//╔═╦═════════════════════════════╗
	//║3║    ACHIEVEMENT LOADING
	//╚═╩═════════════════════════════╝

	void CreateAchievementObject(AchievementOnbject a_object)
	{
		string achievement_SKU = a_object.sku.ToString();
		// Steam returns the hidden attribute as text, which int.Parse turns into a number.
		int isHidden = int.Parse( SteamUserStats.GetAchievementDisplayAttribute(achievement_SKU, "hidden") );
		bool achieved = false;
		SteamUserStats.GetAchievement(achievement_SKU, out achieved);

		// Hidden unnachieved
		if ( !achieved && isHidden != 0 )
		{
			GameObject entry = Instantiate(UIAchivementObjPrefab, container.transform, false);
			entry.GetComponent<SteamAchievementObject>().SetupAchievement(null, string.Empty,string.Empty, false, 0f, true);
			return;
		}

        // Get Image ID
        int iImage = SteamUserStats.GetAchievementIcon(achievement_SKU);
		Debug.Log("[SteamAchievementsLoader] iImage for " + achievement_SKU + " is: " + iImage);
        // An icon id of 0 makes no entry here; one is made only when the icon callback arrives.
        if (iImage > 0)
        {
			// The icon might be stored in the Steam cache and can be retrieved right now...
			Texture2D icon = Utils.GetSteamImageAsTexture2D(iImage);
			// Loading may be slower the the user sees falling back schema. That's not a big deal
			// since the real icon will arrive soon with an event triggered
			if (icon == null)
			{
				Debug.Log("[SteamAchievementsLoader] Error loading image. Waiting for callback from Steamworks");
				// Returns without an entry; OnUserAchievementIconFetched calls this again once the
				// icon arrives.
				return;
			}
        	
			// Get Name and desc
			Debug.Log("[SteamAchievementsLoader] Creating Achievement Object");
			string a_name = SteamUserStats.GetAchievementDisplayAttribute(achievement_SKU, "name");
			string a_desc = SteamUserStats.GetAchievementDisplayAttribute(achievement_SKU, "desc");
			float progress = (achieved)? 1f : -1f;

			// Get extra param - PROGRESSIVE?
			if (a_object.isProgressive)
			{
			    int statValue;
			    bool success = SteamUserStats.GetStat(a_object.stat.ToString(), out statValue);

				if (success)
				{
					Debug.Log("[SteamAchievementsLoader] " + a_object.stat + " Stat progress: " + statValue);
					// Fraction of the stat target: with a stat of 30 and maxValue 120, the bar
					// fills to 0.25.
					progress = (float)statValue / (float)a_object.maxValue;
				}
				else
				{
					Debug.Log("[SteamAchievementsLoader] Failed to get stat progress: " + a_object.stat);
				}
			}


			GameObject entry = Instantiate(UIAchivementObjPrefab, container.transform, false);
			entry.GetComponent<SteamAchievementObject>().SetupAchievement(icon, a_name,a_desc, achieved, progress);
		}
	}
}
