/*
 * Targets MightyAttack's critical rate, assigning it before base Awake so the rate is captured.
 */
using UnityEngine;

public class MightyCriticalRateBuff : ActionCriticalRateBuff {
	
	override protected void Awake() {
		action = GetComponent<MightyAttack>();
		base.Awake();
	}
}
