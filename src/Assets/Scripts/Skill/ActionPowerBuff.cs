/*
 * Offsets an attack action's power from the power captured in Awake, and Reset restores that
 * power.
 */
using UnityEngine;

public class ActionPowerBuff : Buff {
	
	protected float originalPower;
	
	protected Action action;
	
	override protected void Awake() {
		base.Awake();
		if(action != null) {
			originalPower = action.Power;
		}
	}
	
	override protected void Reset() {
		if(action != null) {
			action.Power = originalPower;
		}
	}
	
	/// <summary>
	/// For example, an original power of 50 with value 10 gives 60, and value -20 gives 30.
	/// </summary>
	override protected void UpdateValue(float value) {
		if(action != null) {
			// value is diff hence we need to add it
			action.Power = originalPower + value;
		}
	}
}
