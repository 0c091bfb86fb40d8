/*
 * Sets the Unit's defense to the value captured in Awake plus the buff value, and Reset restores
 * the captured defense.
 */
using UnityEngine;

public class DefenseBuff : Buff {
	
	private float originalDefense;

	override protected void Awake() {
		base.Awake();
		cc = this.GetComponent<Unit>();
		originalDefense = cc.Defense;
	}
	
	override protected void Reset() {
		cc.Defense = originalDefense;
	}
	
	override protected void UpdateValue(float value) {
		cc.Defense = originalDefense + value;
	}
}
