/*
 * Poses a menu character once at Start: it turns on the weapon child matching weaponType and sets
 * the Animator's Blend, Reload, Aim and Idle parameters from animationControls.
 */
using UnityEngine;

public class MainMenuPlayer : MonoBehaviour {

    [System.Serializable]
    public class AnimationControls
    {
        public bool aim;
        public bool reload;
        public bool idle;
        public VALSANO.WeaponType weaponType;
        public GameObject weapons;
    }
    public AnimationControls animationControls;
    Animator anim;
    const string idleString = "Idle";
    const string reloadString = "Reload";
    const string aimString = "Aim";
    const string blendString = "Blend";
	
	void Start () {
        anim = gameObject.GetComponent<Animator>();
        SetAnimationValue();
	}
    void SetAnimationValue()
    {
        // Without weapons set, no weapon is shown and no Animator parameter is set.
        if (animationControls.weapons)
        {
            if(animationControls.weapons.transform.GetChild(animationControls.weaponType.GetHashCode()) != null)
                animationControls.weapons.transform.GetChild(animationControls.weaponType.GetHashCode()).gameObject.SetActive(true);
            // Blend is weaponType's underlying value plus one, so the first enum member gives 1;
            // children of weapons must follow the enum order.
            anim.SetFloat(blendString, animationControls.weaponType.GetHashCode() + 1);
            anim.SetBool(reloadString,animationControls.reload);
            anim.SetBool(aimString, animationControls.aim);
            anim.SetBool(idleString, animationControls.idle);
        }
    }
	
}
