/*
 * Shows GameMaster's page count as two digits (7 becomes "07") and plays the "pop" animation each
 * time OnUpdateValue runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPagesCounter : UIAnimated
{
    [Header("Counter Configuration")]
    [SerializeField] private Text textLabel;

    private Animator anim;

    private void Start() 
    {
        anim = GetComponent<Animator>();
        Initialize();
    }

    public override void OnUpdateValue() 
    {
        textLabel.text = GameMaster.main.Pages.ToString("00");
        anim.SetTrigger("pop");
    }
}
