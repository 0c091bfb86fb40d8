/*
 * Puts the target character into a defeated look when its state is entered. It switches the sprite
 * animation to Idle unless Die is already playing. It then moves the Body collider under the
 * Colliders child far away from the scene.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.Game)]
  [Tooltip(" on a Game Object.")]
	public class Defeat : FsmStateAction
	{
    [RequiredField]
		[CheckForComponent(typeof(Character))]
		public FsmOwnerDefault gameObject;

		public override void Reset()
		{
			gameObject = null;
		}

    public override void OnEnter()
    {
      var go = Fsm.GetOwnerDefaultTarget(gameObject);

      if (go != null)
      {
        // Play the animation
        var animation = go.GetComponent<exSpriteAnimation>();
        // A Die animation already in progress is left to run; any other animation is replaced by
        // Idle.
        if (animation != null && !animation.IsPlaying("Die"))
        {
          animation.Play("Idle");
        }

        // Move the collider out of screen
        var transform = go.transform;
        var colliderObject = transform.Find("Colliders");
        if (colliderObject != null)
        {
          var bodyObject = colliderObject.Find("Body");
          if (bodyObject != null)
          {
            // Sets the world position to 32767 on every axis, so the parent's placement does not
            // matter; a missing Colliders or Body child skips this step.
            bodyObject.position = new Vector3(short.MaxValue, short.MaxValue, short.MaxValue);
          }
        }
      }
    }
	}
}
