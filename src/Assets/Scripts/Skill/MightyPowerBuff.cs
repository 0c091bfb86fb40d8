/*
 * Targets MightyAttack's power, assigning it before base Awake so the power is captured.
 */
using UnityEngine;

public class MightyPowerBuff : ActionPowerBuff {
	
	override protected void Awake() {
		action = GetComponent<MightyAttack>();
		base.Awake();
	}
}
