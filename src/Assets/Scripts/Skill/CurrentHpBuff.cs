/*
 * Heals or damages the Unit on this object once per second by the amount last given to
 * UpdateValue.
 */
using UnityEngine;

public class CurrentHpBuff : Buff {

	private float timeElapsed = 0;
	private float value;
	
	override protected void Awake() {
		base.Awake();
		cc = this.GetComponent<Unit>();
	}
	
	private void FixedUpdate() {
		timeElapsed += Time.deltaTime;
		// Setting the timer to zero, rather than subtracting a second, drops any overshoot.
		if(timeElapsed >= 1.0f) { // we calculate this every second instead of every frame
			timeElapsed = 0;
			if(value > 0) { // increase
				cc.HealDamage(value);
			} else if(value < 0) { // decrease
				// A value of -5 deals 5 damage each second, and 0 does nothing.
				cc.DealDamage(Mathf.Abs (value));
			}
		}
	}
	
	override protected void Reset() {
	}
	
	override protected void UpdateValue(float value) {
		this.value = value;
	}
}
