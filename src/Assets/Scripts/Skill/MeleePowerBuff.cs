/*
 * Targets MeleeAttack's power, assigning it before base Awake so the power is captured.
 */
using UnityEngine;

public class MeleePowerBuff : ActionPowerBuff {
	
	override protected void Awake() {
		action = GetComponent<MeleeAttack>();
		base.Awake();
	}
}
