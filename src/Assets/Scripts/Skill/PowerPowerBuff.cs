/*
 * Targets PowerAttack's power, assigning it before base Awake so the power is captured.
 */
using UnityEngine;

public class PowerPowerBuff : ActionPowerBuff {
	
	override protected void Awake() {
		action = GetComponent<PowerAttack>();
		base.Awake();
	}
}
