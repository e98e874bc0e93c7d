/*
 * The root node of a dialogue, adding the settings StartDialogue reads for the whole box; an empty
 * music event leaves the current music unchanged.
 */
using FMODUnity;
using UnityEngine;

[CreateAssetMenu(fileName = "Dialogue_!root", menuName = "Dialogue Root")]
public class DialogueRoot : Dialogue {
    [Space(64)]
    [Header("•Dialogue Configuration")]
    [LargeSprite] public Sprite avatar;
    public string prefix;
    public Color borderColor = Color.white;
    public bool canSkip = true;
    public FontSize fontSize = FontSize.large;
    public bool allToUpper = true;

    [EventRef]
    public string backGroundMusic = string.Empty;
}
