/*
 * Keeps a set of active context tags, each with a depth, for each of two on-screen buttons (X for
 * action, A for jump), and shows the localized label of the deepest tag on that button. Callers
 * use Add and Remove, and each real change runs Check, which passes that button's label, animator
 * and dictionary to SetupContextDisplay. With no tags the button is hidden; otherwise the label is
 * rewritten, and UpdateValue is called, only when the text differs. For the jump button,
 * JumpButtonOverridden on GameMaster.main also follows whether any tag is active. Button icons are
 * swapped whenever InputDetector raises UpdateButtonIcon, which is subscribed in Start and
 * unsubscribed in OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ContextControl : Singleton<ContextControl> {
    [Header("Button Action Context")]
    [SerializeField] private Text buttonLabel_Action;
    [SerializeField] private UIAnimated UIAnimated_Action;
    [SerializeField] private Image ui_actionIcon;

    [Header("Button Jump Context")]
    [SerializeField] private Text buttonLabel_Jump;
    [SerializeField] private UIAnimated UIAnimated_Jump;
    [SerializeField] private Image ui_jumpIcon;

    /// <summary>
    /// Maps each active tag to its depth, with one dictionary per button, so the same tag can be
    /// active on both buttons at once with different depths.
    /// </summary>
    private Dictionary<ActionTag, int> activeContexts_Action = new Dictionary<ActionTag, int>();
    private Dictionary<ActionTag, int> activeContexts_Jump = new Dictionary<ActionTag, int>();

    private InputType lastControllerInput;
    
    [Header("Behaviour")]
    [SerializeField] private bool allToUpper = true;

    private void Awake() {
        // Other components reach this instance through main, so their calls only work once this
        // Awake has run.
        main = this;
    }

    private void Start() {
        // With nothing added yet, both dictionaries are empty, so this clears both labels, hides
        // both buttons and sets JumpButtonOverridden to false.
        Check(inButton.XButton);
        Check(inButton.AButton);
        InputDetector.UpdateButtonIcon += UpdateInputIcons;
    }

    private void OnDestroy() {
        InputDetector.UpdateButtonIcon -= UpdateInputIcons;
    }

    /// <summary>
    /// A tag already present on that button keeps its first depth and causes no redraw. Buttons
    /// other than X and A fall through the switch, and Check then does nothing for them.
    /// </summary>
    public void Add(ActionTag actionTag, int depth, inButton _button) {
        switch (_button) {
            case inButton.XButton:
                if (activeContexts_Action.ContainsKey(actionTag)) {
                    return;
                }
                activeContexts_Action.Add(actionTag, depth);
                break;
            
            case inButton.AButton:
                if (activeContexts_Jump.ContainsKey(actionTag)) {
                    return;
                }
                activeContexts_Jump.Add(actionTag, depth);
                break;
        }
        Check(_button);
    }

    /// <summary>
    /// Removing a tag that is not present returns early, so no redraw or animation is triggered.
    /// </summary>
    public void Remove(ActionTag actionTag, inButton _button) {
        switch (_button) {
            case inButton.XButton:
                if (activeContexts_Action.ContainsKey(actionTag)) {
                    activeContexts_Action.Remove(actionTag);
                } else {
                    return;
                }
                break;
            
            case inButton.AButton:
                if (activeContexts_Jump.ContainsKey(actionTag)) {
                    activeContexts_Jump.Remove(actionTag);
                } else {
                    return;
                }
                break;
        }
        Check(_button);
    }

    /// <summary>
    /// Check is not called here, so the label, the visibility and JumpButtonOverridden keep their
    /// old state until the next Add or Remove on that button.
    /// </summary>
    public void Clear(inButton _inButton) {
        switch (_inButton) {
            case inButton.XButton:
                activeContexts_Action.Clear();
                break;

            case inButton.AButton:
                activeContexts_Jump.Clear();
                break;
        }
    }

    // Action Button -
    // --- Hide the button, regardless of the existence of a valid context
    public void HideActionButton() {
        // The flag is set even when no context is active; Hide is only called while one is.
        UIAnimated_Action.KeepHidden = true;
        if (activeContexts_Action.Count > 0) {
            UIAnimated_Action.Hide();
        }
    }

    public void UnhideActionButton() {
        // UpdateValue runs only when a context exists; with none, the button is left as it is
        // until a later Add runs SetupContextDisplay.
        UIAnimated_Action.KeepHidden = false;
        if (activeContexts_Action.Count > 0) {
            UIAnimated_Action.UpdateValue();
        }
    }

    // Jump Button -
    // --- Hide the button, regardless of the existence of a valid context
    public void HideJumpButton() {
        UIAnimated_Jump.KeepHidden = true;
        if (activeContexts_Jump.Count > 0) {
            UIAnimated_Jump.Hide();
        }
    }

    public void UnhideJumpButton() {
        UIAnimated_Jump.KeepHidden = false;
        if (activeContexts_Jump.Count > 0) {
            UIAnimated_Jump.UpdateValue();
        }
    }

    /// <summary>
    /// Selects the label, animator and dictionary belonging to the button; any other enum value
    /// changes nothing.
    /// </summary>
    private void Check(inButton _button) {
        switch (_button) {
            case inButton.XButton:
                SetupContextDisplay(buttonLabel_Action, UIAnimated_Action, activeContexts_Action);
                break;
            
            case inButton.AButton:
                SetupContextDisplay(buttonLabel_Jump, UIAnimated_Jump, activeContexts_Jump);
                break;
        }
    }

    /// <summary>
    /// Both icons come from the pack the detector supplies, so they change together whenever the
    /// input device changes.
    /// </summary>
    private void UpdateInputIcons(ControllerIconsPack iconsPack) {
        ui_actionIcon.sprite = iconsPack.ActionIcon();
        ui_jumpIcon.sprite = iconsPack.JumpIcon();
    }

    /// <summary>
    /// Returns the localized word, already uppercased when allToUpper is set. Because of that, the
    /// comparison in SetupContextDisplay matches the text it writes, and the second ToUpper there
    /// leaves it unchanged. ActionTag.none gives an empty string, and any tag missing from the
    /// switch gives the literal "default".
    /// </summary>
    private string GetStringByTag(ActionTag _tag) {
        switch(_tag) {
            case ActionTag.none:
                return string.Empty;

            case ActionTag.toDrop:
                return allToUpper ? Lang.GetString("drop").ToUpper() : Lang.GetString("drop");
            
            case ActionTag.toGrab:
                return allToUpper ? Lang.GetString("grab").ToUpper() : Lang.GetString("grab");

            case ActionTag.toPlace:
                return allToUpper ? Lang.GetString("place").ToUpper() : Lang.GetString("place");

            case ActionTag.toThrow:
                return allToUpper ? Lang.GetString("throw").ToUpper() : Lang.GetString("throw");

            case ActionTag.toTalk:
                return allToUpper ? Lang.GetString("talk").ToUpper() : Lang.GetString("talk");

            case ActionTag.toSwim:
                return allToUpper ? Lang.GetString("swim").ToUpper() : Lang.GetString("swim");

            case ActionTag.toDive:
                return allToUpper ? Lang.GetString("dive").ToUpper() : Lang.GetString("dive");

            case ActionTag.toSink:
                return allToUpper ? Lang.GetString("sink").ToUpper() : Lang.GetString("sink");

            case ActionTag.toRise:
                return allToUpper ? Lang.GetString("rise").ToUpper() : Lang.GetString("rise");

            case ActionTag.toHarvest:
                return allToUpper ? Lang.GetString("harvest").ToUpper() : Lang.GetString("harvest");

            case ActionTag.toExamine:
                return allToUpper ? Lang.GetString("examine").ToUpper() : Lang.GetString("examine");

            case ActionTag.toBack:
                return allToUpper ? Lang.GetString("back").ToUpper() : Lang.GetString("back");

            case ActionTag.toOpen:
                return allToUpper ? Lang.GetString("to_open").ToUpper() : Lang.GetString("to_open");

            case ActionTag.toChange:
                return allToUpper ? Lang.GetString("to_change").ToUpper() : Lang.GetString("to_change");
        }
        return "default";
    }

    private void SetupContextDisplay(Text _text, UIAnimated _ui, Dictionary<ActionTag, int> _dict) {
        // No Context, No Button
        if (_dict.Count <= 0) {
            _text.text = string.Empty;
            _ui.Hide();

            // The label reference is what identifies the jump button, so only the A button's state
            // reaches GameMaster.
            if (_text == buttonLabel_Jump) {
                GameMaster.main.JumpButtonOverridden = false;
            }
        }
        // Only One Context
        else if (_dict.Count == 1) {
            ActionTag key = ActionTag.none;
            // With exactly one entry, the loop simply leaves key as that entry's tag.
            foreach (KeyValuePair<ActionTag, int> kvp in _dict) {
                key = kvp.Key;
            }
            // Skips the rewrite and the animation when the label already shows this tag, for
            // example when a Remove leaves the same tag on top.
            if (!string.Equals(GetStringByTag(key), _text.text)) {
                _text.text = allToUpper ? GetStringByTag(key).ToUpper() : GetStringByTag(key);
                _ui.UpdateValue();
            }
            
            if (_text == buttonLabel_Jump) {
                GameMaster.main.JumpButtonOverridden = true;
            }
        }
        // More Than One Context
        else {
            ActionTag key = ActionTag.none;
            // Only a strictly greater depth replaces the current pick, so a tie keeps whichever
            // entry the dictionary enumerates first. For example, toDrop at depth 0 and toPlace at
            // depth 1 show toPlace; removing toPlace drops to the single-context branch, which
            // shows toDrop.
            int value = 0;

            // Looks for the key with the highest value (depth)
            foreach (KeyValuePair<ActionTag, int> kvp in _dict) {
                if (kvp.Value > value) {
                    value = kvp.Value;
                    key = kvp.Key;
                }
            }

            // Prevents unnecessary animation trigger
            if (!string.Equals(GetStringByTag(key), _text.text)) {
                _text.text = allToUpper ? GetStringByTag(key).ToUpper() : GetStringByTag(key);
                _ui.UpdateValue();
            }

            if (_text == buttonLabel_Jump) {
                GameMaster.main.JumpButtonOverridden = true;
            }
        }
    }
}
