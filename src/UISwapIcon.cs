using UnityEngine;

/// <summary>
/// Pops the swap icon whenever its value is updated.
/// </summary>
public class UISwapIcon : UIAnimated {
    private Animator anim;

    // Start is called before the first frame update
    private void Start() {
        this.anim       = GetComponent<Animator>();
        this.Initialize();   
    }
    public override void OnUpdateValue() {
        this.anim.SetTrigger("pop");
    }
}
