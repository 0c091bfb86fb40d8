/*
 * Targets PowerAttack's critical rate, assigning it before base Awake so the rate is captured.
 */
using UnityEngine;

public class PowerCriticalRateBuff : ActionCriticalRateBuff {
	
	override protected void Awake() {
		action = GetComponent<PowerAttack>();
		base.Awake();
	}
}
