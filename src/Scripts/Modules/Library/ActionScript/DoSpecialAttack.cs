/*
 * Plays the owner's pending special attack as a one-shot skeleton animation and sends
 * SPECIAL_ATTACK_FINISHED once it has completed. OnEnter builds the animation name from the pool's
 * pending index, starts it without looping and records the name on the Character. OnUpdate polls
 * the animation state every frame. Once the same non-looping animation is complete, it clears the
 * pending index and then raises the event.
 */
namespace HutongGames.PlayMaker.Actions
{
	using UnityEngine;

	[ActionCategory(ActionCategory.Game)]
  [Tooltip("Plays an Sprite Animation on a Game Object.")]
	public class DoSpecialAttack : FsmStateAction
	{
    private const string FINISH_EVENT = "SPECIAL_ATTACK_FINISHED";
    private const string ANIMATION_NAME_PREFIX = "SP";

		[RequiredField]
    [CheckForComponent(typeof(SpecialAttackPool))]
    [Tooltip("Game Object to play the animation on.")]
		[CheckForComponent(typeof(SkeletonAnimation))]
    public FsmOwnerDefault gameObject;

    SpecialAttackPool specialAttackPool = null;
    SkeletonAnimation animation = null;

    string animName = string.Empty;

		public override void Reset ()
		{
			gameObject = null;
      specialAttackPool = null;
		}

    public override void OnEnter ()
		{
      DoPlayAnimation ();
		}

    void DoPlayAnimation ()
		{
			GameObject go = Fsm.GetOwnerDefaultTarget (this.gameObject);
			if (go == null) {
        Finish ();
				return;
			}

      specialAttackPool = go.GetComponent<SpecialAttackPool> ();
      // Two-digit padding: pending index 3 gives SP03, and 12 gives SP12.
      animName = ANIMATION_NAME_PREFIX + specialAttackPool.pendingSpecialAttack.ToString ("00");

      animation = go.GetComponent<SkeletonAnimation>();
      if (animation == null) {
        LogWarning ("Missing animation component!");
        Finish ();
        return;
      }
      animation.animationName = animName;
      animation.useAnimationName = true;
      animation.loop = false;
      animation.state.SetAnimation (animation.animationName, false);

      Character chara = go.GetComponent<Character>();
      if ( chara != null ) 
      {
        chara.LastAnimationName = animName;
      }
		}

		public override void OnUpdate ()
		{
      GameObject go = Fsm.GetOwnerDefaultTarget (this.gameObject);
			if (go == null) {
        return;
			}

      if (animation == null) {
        return;
      }

      // The name and loop checks keep the event from firing if another action has replaced the
      // animation since entry.
      if (animation.animationName == animName
      &&  false == animation.loop
      &&  animation.state.IsComplete ()
      )
      {
        // Cleared before the event is sent, so whatever the transition runs next already sees no
        // pending attack.
        specialAttackPool.pendingSpecialAttack = 0;
        Fsm.Event (FINISH_EVENT);
      }
		}
	}
}
