/*
 * Targets MeleeAttack's critical rate, assigning it before base Awake so the rate is captured.
 */
using UnityEngine;

public class MeleeCriticalRateBuff : ActionCriticalRateBuff {
	
	override protected void Awake() {
		action = GetComponent<MeleeAttack>();
		base.Awake();
	}
}
