/*
 * Gives the Animator's third layer full control while it plays Charge or Throw, and stretches the
 * charge clip to a requested duration.
 */
using UnityEngine;

public class AnimationControler : MonoBehaviour {
    public Transform holdChicken;
    public Transform chargeHand;
    private Animator myAnimator;
    [SerializeField] private AnimationClip chargeAnim;

    void Start() {
        myAnimator = GetComponent<Animator>();
    }
    void Update() {
        // Checked every frame, so weights flip back to layers 0 and 1 once layer 2 leaves both
        // states.
        if (myAnimator.GetCurrentAnimatorStateInfo(2).IsName("Charge") || myAnimator.GetCurrentAnimatorStateInfo(2).IsName("Throw")) {
            myAnimator.SetLayerWeight(0, 0);
            myAnimator.SetLayerWeight(1, 0);
            myAnimator.SetLayerWeight(2, 1);
        } else {
            myAnimator.SetLayerWeight(0, 1);
            myAnimator.SetLayerWeight(1, 1);
            myAnimator.SetLayerWeight(2, 0);
        }
    }

    public void SetChargeAnimSpeed(float maxTime) {
        // Multiplier is clip length over target time: a 2-second clip with maxTime 4 plays at 0.5,
        // lasting 4 seconds.
        GetComponent<Animator>().SetFloat("ChargeMultiplier", chargeAnim.length/maxTime);
    }
}
