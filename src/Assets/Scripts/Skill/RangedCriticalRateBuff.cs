/*
 * Targets RangedAttack's critical rate, assigning it before base Awake so the rate is captured.
 */
using UnityEngine;

public class RangedCriticalRateBuff : ActionCriticalRateBuff {
	
	override protected void Awake() {
		action = GetComponent<RangedAttack>();
		base.Awake();
	}
}
