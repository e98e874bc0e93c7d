/*
 * Fills one achievement list entry. Hidden entries show only the hidden group, while visible ones
 * get a name, description, an optional icon sprite and a progress bar.
 */
using UnityEngine;
using UnityEngine.UI;

public class SteamAchievementObject : MonoBehaviour
{
	[SerializeField] Image a_icon;
	[SerializeField] Text a_name;
	[SerializeField] Text a_desc;
	[SerializeField] Image a_bg;
	[SerializeField] Image a_progressBar;
	[SerializeField] GameObject a_progressBarObject;
	[SerializeField] GameObject a_infoGroup;
	[SerializeField] GameObject a_hiddenGroup;
	[SerializeField] Gradient a_grad = new Gradient();

	// Setup
	public void SetupAchievement (Texture2D _icon, string _name, string _desc, bool _achieved, float _progress, bool isHidden = false)
	{
		a_infoGroup.SetActive(!isHidden);
		a_hiddenGroup.SetActive(isHidden);
		// The gradient end is used for achieved entries and the start for unachieved ones, and the
		// colour is applied even to hidden entries.
		a_bg.color = a_grad.Evaluate(_achieved ? 1 : 0);
		
		if (isHidden)
			return;

		a_name.text = _name;
		a_desc.text = _desc;

		if (_icon != null)
		{
			a_icon.sprite = Sprite.Create(_icon, new Rect(0f, 0f, _icon.width, _icon.height), new Vector2(.5f, .5f), 100);
		}

		// No progression NOT Maxed >> DISABLE BAR!
		if (_progress < 0f)
		{
			a_progressBarObject.SetActive(false);
		}
		else
		{
			// Values from 0 to 1 fill proportionally; for example, 0.5 fills half the bar.
			a_progressBar.fillAmount = _progress;	
		}
	}
}
