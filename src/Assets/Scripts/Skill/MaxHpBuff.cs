using UnityEngine;

public class MaxHpBuff : Buff {
	
	private float originalMaxHp;

	override protected void Awake() {
		base.Awake();
		// cc is not assigned here, so it must already be set when base.Awake returns.
		originalMaxHp = cc.MaxHp;
	}
	
	override protected void Reset() {
		cc.MaxHp = originalMaxHp;
		if(cc.Hp > cc.MaxHp) {
			cc.Hp = cc.MaxHp;
		}
	}
	
	override protected void UpdateValue(float value) {
		// value is diff hence we need to add it
		cc.MaxHp = originalMaxHp + value;
		// Clamp after a drop: max 100 and Hp 100 with value -20 leave both at 80.
		if(cc.Hp > cc.MaxHp) {
			cc.Hp = cc.MaxHp;
		}
	}
}
