/*
 * Targets RangedAttack's power, assigning it before base Awake so the power is captured.
 */
using UnityEngine;

public class RangedPowerBuff : ActionPowerBuff {
	
	override protected void Awake() {
		action = GetComponent<RangedAttack>();
		base.Awake();
	}
}
