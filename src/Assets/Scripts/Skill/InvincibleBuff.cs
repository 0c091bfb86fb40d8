/*
 * Sets the Character's defense to the value captured in Awake plus the buff value. Reset restores
 * that defense and finishes the buff effect if one is set.
 */
using UnityEngine;

public class InvincibleBuff : Buff {

	public const float INVINCIBLE_ARMOR = 100000f;
	
	protected const string RESOURCE_EFFECT = "Prefabs/Effects/Invincible";
	
	private Character character;
	private float originalDefense;
	
	private BuffEffect buffEffect;
	
	override protected void Awake() {
		base.Awake();
		character = this.GetComponent<Character>();
		originalDefense = character.Defense;
	}
	
	override protected void Reset() {
		character.Defense = originalDefense;
		
		if(buffEffect != null) {
			buffEffect.Finish();
		}
	}
	
	override protected void UpdateValue(float value) {
		character.Defense = originalDefense + value;
	}
}
