/*
 * Offsets an attack action's interval from the interval captured in Awake, and Reset restores it.
 * Nothing happens while the action is null.
 */
using UnityEngine;

public class ActionIntervalBuff : Buff {
	
	protected float originalInterval;
	
	/// <summary>
	/// If this is still null during Awake, no snapshot is taken, so a subclass that assigns it
	/// later must set originalInterval itself.
	/// </summary>
	protected Action action;
	
	override protected void Awake() {
		base.Awake();
		if(action != null) {
			originalInterval = action.interval;
		}
	}
	
	override protected void Reset() {
		if(action != null) {
			action.interval = originalInterval;
		}
	}
	
	override protected void UpdateValue(float value) {
		if(action != null) {
			// value is diff hence we need to add it
			action.interval = originalInterval + value;
		}
	}
}
