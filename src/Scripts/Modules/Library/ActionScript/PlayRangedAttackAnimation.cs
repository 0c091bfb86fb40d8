/*
 * Plays the ranged attack animation that matches the target's current combo step, then reports its
 * end or each loop through FSM events. On entry, DoPlayAnimation resolves the animation named
 * animName followed by RangedAttack.currentCombo as two digits. It gives up with a warning when
 * exSpriteAnimation, RangedAttack or that animation is missing. OnUpdate watches the resulting
 * state every frame, and OnExit stops it if stopOnExit is set.
 */
namespace HutongGames.PlayMaker.Actions
{
	using UnityEngine;

	[ActionCategory(ActionCategory.Animation)]
  [Tooltip("Plays an Sprite Animation on a Game Object.")]
	public class PlayRangedAttackAnimation : FsmStateAction
	{
		[RequiredField]
    [CheckForComponent(typeof(exSpriteAnimation))]
    [Tooltip("Game Object to play the animation on.")]
    public FsmOwnerDefault gameObject;

    [Tooltip("The name of the animation to play.")]
    public FsmString animName;

    [Tooltip("Event to send when the animation is finished playing. NOTE: Not sent with Loop or PingPong wrap modes!")]
    public FsmEvent finishEvent;

    [Tooltip("Event to send when the animation loops. If you want to send this event to another FSM use Set Event Target. NOTE: This event is only sent with Loop and PingPong wrap modes.")]
    public FsmEvent loopEvent;

    [Tooltip("Stop playing the animation when this state is exited.")]
    public bool stopOnExit;

    exSpriteAnimState anim = null;
    /// <summary>
    /// Time of the animation on the previous update; OnUpdate compares it with the current time to
    /// spot a loop.
    /// </summary>
    float prevAnimTime = 0;

    int combo = 0;

		public override void Reset ()
		{
			gameObject = null;
      animName = null;      
      finishEvent = null;      
      loopEvent = null;
      stopOnExit = false;
		}

    public override void OnEnter()
		{
      DoPlayAnimation();
		}

    void DoPlayAnimation()
		{
			GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
      if (go == null || string.IsNullOrEmpty(animName.Value))
			{
				Finish();
				return;
			}
			
			if (string.IsNullOrEmpty(animName.Value))
			{
        LogWarning("Missing animName!");
        Finish();
				return;
			}
			
			var exsa = go.GetComponent<exSpriteAnimation>();
			
			if (exsa == null)
			{
        LogWarning("Missing animation component!");
        Finish();
				return;
			}

      var rangedAttack = go.GetComponent<RangedAttack>();
      if (rangedAttack == null)
      {
        LogWarning("Missing ranged attack component!");
        Finish();
        return;
      }

			// Example: animName Shoot with currentCombo 1 resolves Shoot01.
			anim = exsa.GetAnimation(animName.Value + rangedAttack.currentCombo.ToString("00"));
			
			if(anim == null)
			{
        LogWarning("Missing animation: "+animName.Value);
        Finish();
				return;
			}
			
      // Plays by the resolved name, with the combo suffix included.
      exsa.Play(anim.name);
			prevAnimTime = anim.time;
		}

    public override void OnUpdate()
		{
      GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
      if (go == null || anim == null)
			{
				return;
			}
			
			// Once a ClampForever animation runs past its length, it counts as done: finishEvent
			// is sent if set, otherwise the action finishes.
			if (anim.wrapMode == WrapMode.ClampForever && anim.time > anim.length)
			{
				if(finishEvent == null)
					Finish();
				else
					Fsm.Event(finishEvent);
			}
		
			//Check Repeat wrap mode loop
			if(anim.wrapMode != WrapMode.ClampForever &&  
			   anim.time > anim.length  && 
			   prevAnimTime < anim.length )
			{
				// Sent only on the frame the time first passes the length, because the previous
				// frame must still have been below it.
				Fsm.Event(loopEvent);
			}
			// Updated every frame, so the crossing test compares consecutive updates.
			prevAnimTime = anim.time;
		}

    public override void OnExit()
		{
			if (stopOnExit)
			{
				StopAnimation();
			}
		}

    void StopAnimation()
		{
			var go = this.Fsm.GetOwnerDefaultTarget(this.gameObject);
			
			if (go != null)
			{
				var exsa = go.GetComponent<exSpriteAnimation>();
				
				// Checks for the animation resolved on entry, not the bare animName, so that
				// another animation playing now is not stopped.
				if(exsa != null && anim != null && exsa.IsPlaying(anim.name)){
					exsa.Stop();
				}
			}
		}
	}
}
