/*
 * Extension that exits a panel: inactive objects are skipped, animated ones get the exit trigger,
 * and others are deactivated at once.
 */
using UnityEngine;


public static class MenuUtils
{
    public static void AnimExit(this GameObject go)
    {
        if (!go.activeInHierarchy)
        {
            return;
        }

        Animator anim = go.GetComponent<Animator>();

        if (anim != null)
        {
            anim.SetTrigger("exit");
        }
        else
        {
            go.SetActive(false);
        }
    }
}
