/*
 * Forwards a serialized achievement or stat change to the SteamAchievementsManager singleton
 * through three public methods, each of which does nothing when no manager instance exists.
 */
using UnityEngine;

public class AchievementTrigger : MonoBehaviour {

	[SerializeField] Achivevement_SKU achivevement;
	[SerializeField] SteamStats_APIname stat_name;
	/// <summary>
	/// Used as the absolute value by SetStatValue and as the amount added by IncrementStatValue.
	/// </summary>
	[SerializeField] int stat_value;

	public void SetAchievement()
	{
		if (Singleton<SteamAchievementsManager>.main != null)
			Singleton<SteamAchievementsManager>.main.SetAchievement(achivevement);
	}

	public void SetStatValue()
	{
		if (Singleton<SteamAchievementsManager>.main != null)
			Singleton<SteamAchievementsManager>.main.SetStatValue(stat_name, stat_value);
	}

	public void IncrementStatValue()
	{
		if (Singleton<SteamAchievementsManager>.main != null)
			Singleton<SteamAchievementsManager>.main.IncrementStatValue(stat_name, stat_value);
	}
}
