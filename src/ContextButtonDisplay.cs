/*
 * A UI display that fires its animator's pop trigger on every value update, if an animator is
 * assigned.
 */
using UnityEngine;

public class ContextButtonDisplay : UIAnimated
{
    [SerializeField] private Animator anim;

    private void Start()
    {
        Initialize();
    }

    public override void OnUpdateValue()
    {

        if (anim != null)
            anim.SetTrigger("pop");
    }
}
