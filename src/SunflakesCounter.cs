/*
 * Counter panel with empty hooks: Start never calls Initialize, so it never joins the global show
 * and hide events.
 */
using UnityEngine;
using UnityEngine.UI;

public class SunflakesCounter : UIAnimated
{
    #region Properties

    [Header("Counter Configuration")]
    [SerializeField]
    private Text textLabel;

    private Animator anim;

    #endregion

    private void Start()
    {
    }

    public override void OnUpdateValue()
    {
    }
}
