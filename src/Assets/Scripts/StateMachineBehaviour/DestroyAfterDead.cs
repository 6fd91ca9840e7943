/*
 * Animator state behaviour overriding the state-exit callback with no action.
 */
using UnityEngine;

public class DestroyAfterDead : StateMachineBehaviour
{
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    }
}
