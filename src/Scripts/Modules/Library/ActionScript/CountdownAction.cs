namespace HutongGames.PlayMaker.Actions
{
	using UnityEngine;

	/// <summary>
	/// Delay action execution by a number of seconds. Useful if you want to do an action after a certain amount of time.
	/// DelayedEvent is an alternative way to delay in certain cases.
	/// </summary>
	[ActionCategory(ActionCategory.Game)]
  [Tooltip("Just go to hell.")]
	public class CountdownAction : FsmStateAction
	{
    [HasFloatSlider(0, 10)]
    public FsmFloat minTime;

    [HasFloatSlider(0, 10)]
    public FsmFloat maxTime;

    [RequiredField]
    public FsmEvent sendEvent;

    private float remainingTime = 0f;

		public override void Reset()
		{
      minTime = 0;
      maxTime = 0;
      sendEvent = null;
      remainingTime = 0f;
		}

		public override void OnEnter()
		{
      // An inverted range ends the action at once, so sendEvent is never raised for this entry.
      if (minTime.Value > maxTime.Value)
      {
        Finish();
        return;
      }

      // The float overload includes both ends. For example, 2 and 5 give a delay from 2 to 5
      // seconds, and equal values give an exact delay.
      remainingTime = Random.Range(minTime.Value, maxTime.Value);
		}

    public override void OnUpdate()
    {
      remainingTime -= Time.deltaTime;

      // Only raised once the delay has run out. With no event set, the countdown keeps running
      // without effect.
      if (remainingTime <= 0 && sendEvent != null)
      {
        Fsm.Event(sendEvent);
      }
    }
	}
}
