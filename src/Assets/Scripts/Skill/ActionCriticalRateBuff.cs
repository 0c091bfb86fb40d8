/*
 * Adjusts an attack action's critical rate by an offset from the rate captured in Awake. Reset
 * puts the captured rate back, and every step is skipped when no action is set.
 */
using UnityEngine;

public class ActionCriticalRateBuff : Buff {
	
	protected float originalCriticalRate;
	
	/// <summary>
	/// Subclasses must assign this before base Awake runs, or no original rate is captured.
	/// </summary>
	protected Action action;
	
	override protected void Awake() {
		base.Awake();
		if(action != null) {
			originalCriticalRate = action.CriticalRate;
		}
	}
	
	override protected void Reset() {
		if(action != null) {
			action.CriticalRate = originalCriticalRate;
		}
	}
	
	override protected void UpdateValue(float value) {
		if(action != null) {
			// value is diff hence we need to add it
			action.CriticalRate = originalCriticalRate + value;
		}
	}
}
