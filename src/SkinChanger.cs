/*
 * Drives the skin selection screen: a horizontal slider of hangers on the choice screen, then a
 * confirm screen where the player podium can be rotated before the choice is saved. Start hides
 * the panels and waits a frame, after which SkinManager.Start has filled availableSkins; it then
 * positions each hanger by its index in that list and aligns the slider to the active skin. Update
 * routes input to ChoiceCommands or ConfirmCommands by state. The coroutines animate each change
 * and set inTransition, so button input is ignored until they finish. Leaving fades out and loads
 * the home scene or level 00, depending on a saved flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SkinChanger : MonoBehaviour
{
	//╔═╦═════════════════════════════╗
	//║1║	VARIABLES
	//╚═╩═════════════════════════════╝
	[Header("•Behaviour")]
	[SerializeField] string levelHomeSceneName;
	[SerializeField] string level00SceneName;

	[Header("•Camera")]
	[SerializeField] CameraPoint confirmCamera;

	[Header("•UI Panels")]
	[SerializeField] GameObject panel_blackBG;
	[SerializeField] GameObject panel_choice;
	[SerializeField] GameObject panel_confirm;

	[Header("•Player Podium")]
	[SerializeField] Transform podiumTransform;
	[SerializeField] float rotateSpeed;
	[SerializeField] AnimationCurve returnRotationCurve;
	Animator podiumAnim;

	[Header("•Hangers")]
	// Player Skins
	[SerializeField] SkinManager playerSkinManager;
	[SerializeField] GameObject hangersRoot; // whole UI object
	[SerializeField] GameObject hangersSlider; // just hangers
	[SerializeField] float hangerMoveTime = 0.4f;
	[SerializeField] float deadZone = 0.2f;
	[SerializeField] float hangerDistance = 1.5f;
	[SerializeField] float hangerYOffset = 4f;
	[SerializeField] List<SkinHanger> hangers = new List<SkinHanger>();

	[Header("•UI Configuration")]
	// LABEL
	[SerializeField] Text skinLabel;
	[SerializeField] Text skinConfirmLabel;

	// Control
	myState state;
	Coroutine co;
	/// <summary>
	/// Position in availableSkins of the skin under the slider, kept between 0 and Count-1 by the
	/// bounds checks in ChoiceCommands.
	/// </summary>
	[SerializeField] int index;
	/// <summary>
	/// Set by every coroutine while it animates. ChoiceCommands ignores all input while it is true,
	/// and ConfirmCommands ignores buttons but still allows rotation.
	/// </summary>
	bool inTransition;
	enum myState
	{
		choiceScreen,
		confirmScreen,
	}

	//╔═╦═════════════════════════════╗
	//║2║	BEHAVIOR CORE
	//╚═╩═════════════════════════════╝
	private IEnumerator Start()
	{
		panel_choice.SetActive(false);
		panel_confirm.SetActive(false);
		yield return null;

		podiumAnim = podiumTransform.GetComponent<Animator>();

		Singleton<GameMaster>.main.state = _GameState.skinChanger;

		// Hangers with no matching available skin stay disabled. A matching hanger is placed
		// hangerDistance further back per list index; for example, index 2 with distance 1.5 sits
		// at z = -3.
		foreach (SkinHanger data in hangers)
		{
			data.gameObject.SetActive(false);

			foreach (Skin skin in playerSkinManager.availableSkins)
			{
				if (skin.id == data.id)
				{
					data.gameObject.SetActive(true);
					data.transform.localPosition = -Vector3.forward * hangerDistance * (playerSkinManager.availableSkins.IndexOf(skin));

					if (skin == SkinManager.activeSkin)
					{
						index = playerSkinManager.availableSkins.IndexOf(skin);
						skinConfirmLabel.text = skinLabel.text = Lang.GetString( skin.name ).ToUpper();
					}
				}
			}
		}

		// Moving the slider forward by the same amount brings the selected hanger to the slider
		// origin: for index 2 the slider goes to z = +3, cancelling that hanger's -3.
		hangersSlider.transform.localPosition = Vector3.forward * hangerDistance * index;

		panel_choice.SetActive(true);
	}

	void Update()
	{
		switch (state)
		{
			case myState.choiceScreen:
				ChoiceCommands();
				break;
			case myState.confirmScreen:
				ConfirmCommands();
				break;
			default:
				break;
		}
	}

	void ChoiceCommands()
	{
		if (inTransition)
		{
			return;
		}

		if (Input.GetButtonDown("Jump"))
		{
			ToggleScreen();
			return;
		}

		if (Input.GetButtonDown("BButton"))
		{
			StartCoroutine(CallScene());
			return;
		}

		float stick = Input.GetAxis("Horizontal");
		// The stick is read every frame, but MoveSlider sets inTransition before its first yield,
		// so holding the stick advances one skin per completed slide rather than one per frame.
		if (stick > deadZone && index < playerSkinManager.availableSkins.Count - 1)
		{
			StartCoroutine(MoveSlider(1));
		}
		else if (stick < -deadZone && index > 0)
		{
			StartCoroutine(MoveSlider(-1));
		}
	}

	void ConfirmCommands()
	{
		// Rotate
		float stick = Input.GetAxis("Horizontal");
		podiumTransform.Rotate(Vector3.up, stick * rotateSpeed * Time.deltaTime);

		if (inTransition)
		{
			return;
		}

		if (Input.GetButtonDown("BButton"))
		{
			ToggleScreen();
			return;
		}

		if (Input.GetButtonDown("Jump"))
		{
			// The skin is written to save data before the scene change, so the choice carries into
			// the loaded scene.
			playerSkinManager.SaveActiveSkin();
    		StartCoroutine(CallScene());
		}
	}

	void ToggleScreen()
	{
    	Singleton<UISoundsManager>.main.PlayButtonConfirm();

		switch (state)
		{
			case myState.choiceScreen:
				if (co != null) StopCoroutine(co);
				co = StartCoroutine(GotoConfirmScreen());
				break;
			case myState.confirmScreen:
				if (co != null) StopCoroutine(co);
				co = StartCoroutine(GotoChoiceScreen());
				break;
			default:
				break;
		}
	}

	//╔═╦═════════════════════════════╗
	//║3║	COROUTINES
	//╚═╩═════════════════════════════╝

	IEnumerator MoveSlider(int step)
	{
		inTransition = true;
    	Singleton<UISoundsManager>.main.PlayButtonChange();
		index += step;

		float t = 0f;
		Vector3 p0 = hangersSlider.transform.localPosition;
		// The target is taken from the current position rather than from index, so each slide
		// moves exactly one hangerDistance per step.
		Vector3 p1 = p0 + Vector3.forward * hangerDistance * (float)step;
		CanvasGroup group = skinLabel.GetComponent<CanvasGroup>();

		while (t<1f)
		{
			hangersSlider.transform.localPosition = Vector3.Lerp(p0, p1, Mathf.SmoothStep(0f,1f,t));
			// The label fades from 1 to 0 over the first half of the slide and stays hidden for
			// the second half: t = 0.25 gives 0.5, and t >= 0.5 gives 0.
			group.alpha = Mathf.Clamp(((1f-t)*2f-1f),0f,1f);

			// Time is normalised by hangerMoveTime, so with the default of 0.4 a slide lasts about
			// 0.4 seconds.
			t += Time.deltaTime / hangerMoveTime;
			yield return null;
		}

		// Force transform and default properties
		hangersSlider.transform.localPosition = p1;
		skinConfirmLabel.text = skinLabel.text = Lang.GetString(playerSkinManager.availableSkins[index].name).ToUpper();
		group.alpha = 1f;

		podiumAnim.SetTrigger("pop");
		// The preview skin is applied on arrival. It is written to save data only later, by
		// SaveActiveSkin on the confirm screen.
		playerSkinManager.SetSkin( playerSkinManager.availableSkins[index] );

		inTransition = false;
	}

	IEnumerator GotoConfirmScreen()
	{
		inTransition = true;
		confirmCamera.StartShot();

		// State switches at the start of the transition, so Update already routes to
		// ConfirmCommands and the podium can rotate during the animation.
		state = myState.confirmScreen;

		panel_choice.GetComponent<Animator>().SetTrigger("exit");

		// Rotate Object
		float t = 0f;
		bool panelSwap = false;

		Vector3 p0 = hangersRoot.transform.localPosition;
		Vector3 p1 = p0 + Vector3.up * hangerYOffset;

		while (t<1f)
		{
			hangersRoot.transform.localPosition = Vector3.Lerp(p0, p1, returnRotationCurve.Evaluate(t));
			// Unlike MoveSlider, t advances by raw delta time, so this transition takes about one
			// second, and the confirm panel appears once t passes 0.4.
			t += (Time.deltaTime);

			yield return null;
			if (t > 0.4f && !panelSwap)
			{
				panelSwap = true;
				panel_confirm.SetActive(true);
			}
		}
		hangersRoot.transform.localPosition = p1;

		inTransition = false;
	}

	IEnumerator GotoChoiceScreen()
	{
		inTransition = true;
		confirmCamera.EndShot(false);

		state = myState.choiceScreen;

		panel_confirm.GetComponent<Animator>().SetTrigger("exit");

		// Rotate Object
		Quaternion rot0 = podiumTransform.rotation;
		// Returning undoes any podium rotation made on the confirm screen and moves hangersRoot to
		// the origin, not to where it stood before GotoConfirmScreen.
		Quaternion rot1 = Quaternion.identity;

		Vector3 p0 = hangersRoot.transform.localPosition;
		Vector3 p1 = Vector3.zero;

		float t = 0f;
		bool panelSwap = false;

		while (t<1f)
		{
			podiumTransform.rotation = Quaternion.Lerp(rot0, rot1, returnRotationCurve.Evaluate(t));
			hangersRoot.transform.localPosition = Vector3.Lerp(p0, p1, returnRotationCurve.Evaluate(t));
			t += (Time.deltaTime);

			yield return null;
			if (t > 0.4f && !panelSwap)
			{
				panelSwap = true;
				panel_choice.SetActive(true);
			}
		}

		podiumTransform.rotation = rot1;
		hangersRoot.transform.localPosition = p1;

		inTransition = false;
	}

	IEnumerator CallScene()
	{
		// Blocks further button commands during the fade, so a second scene load cannot be
		// requested.
		inTransition = true;

		panel_blackBG.GetComponent<Animator>().SetTrigger("exit");
		if (panel_choice.activeInHierarchy)
		{
			panel_choice.GetComponent<Animator>().SetTrigger("exit");
		}
		if (panel_confirm.activeInHierarchy)
		{
			panel_confirm.GetComponent<Animator>().SetTrigger("exit");
		}

		Singleton<GameMaster>.main.cutoff.CutOut();
		yield return new WaitForSeconds(1.2f);

		// The skinEnablerPopup bit in gamebools_01 picks the destination: set goes to
		// level00SceneName, clear goes to levelHomeSceneName.
		if ( (Singleton<GameMaster>.main.LocalGameData.gamebools_01 & (uint)GameBools01.skinEnablerPopup) > 0 )
		{
			Utils.CallScene(level00SceneName);
		}
		else
		{
			Utils.CallScene(levelHomeSceneName);
		}
	}
}
