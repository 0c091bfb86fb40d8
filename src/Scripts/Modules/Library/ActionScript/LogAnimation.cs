/*
 * Records an animation name on a character. On entering its state, it copies animName's value into
 * the target Character's LastAnimationName. It skips the write when the target has no Character,
 * and it neither plays the animation nor finishes.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.Game)]
  [Tooltip("Check if a character need move and send an event.")]
	public class LogAnimation : FsmStateAction
	{
    [RequiredField]
    [Tooltip("Character to check.")]
    [CheckForComponent(typeof(Character))]
    public FsmOwnerDefault gameObject;

		[Tooltip("The name of the animation to log in uni.")]
		[UIHint(UIHint.Animation)]
    public FsmString animName;

    private Character character;

		public override void Reset()
		{
		}

		public override void OnEnter()
		{

      var go = Fsm.GetOwnerDefaultTarget(gameObject);
      character = go.GetComponent<Character>();

      if (character != null)
      {
        character.LastAnimationName = animName.Value;
      }
		}
	}
}
