/*
 * Scales the Character's move speed by 1 plus the buff value, with the factor floored at 0.1. It
 * also sets the Run and Walk animation speeds to the same ratio, so the animation keeps pace with
 * the movement. Reset restores the speed captured in Awake and sets both clip speeds back to 1.
 */
using UnityEngine;

public class MoveSpeedBuff : Buff {

	private const string WALK_ANIMATION_NAME = "Walk";
	
	private const string RUN_ANIMATION_NAME = "Run";
	
	private Character character;
	private float originalMoveSpeed;
	
	private exSpriteAnimation spriteAnimation;
	
	private exSpriteAnimState moveAnimation;
	
	override protected void Awake() {
		base.Awake();
		character = this.GetComponent<Character>();
		originalMoveSpeed = character.MoveSpeed;
	}
	
	override protected void Reset() {
		character.MoveSpeed = originalMoveSpeed;
		if(this.animation != null) {
			if(character.animation[RUN_ANIMATION_NAME] != null) {
				character.animation[RUN_ANIMATION_NAME].speed = 1;
			}
			if(character.animation[WALK_ANIMATION_NAME] != null) {
				character.animation[WALK_ANIMATION_NAME].speed = 1;
			}
		}
	}
	
	/// <summary>
	/// For example, an original speed of 2 with value -0.3 gives 2 × 0.7 = 1.4 and an animation
	/// speed of 0.7. A value of -1.5 is floored to give 2 × 0.1 = 0.2.
	/// </summary>
	override protected void UpdateValue(float value) {
		// value is diff hence we need to add it
		character.MoveSpeed = (originalMoveSpeed * Mathf.Max(1 + value, 0.1f));
		// Each clip is checked separately, so a character with only one of the two clips still
		// gets it adjusted.
		if(character.animation != null) {
			if(character.animation[RUN_ANIMATION_NAME] != null) {
				character.animation[RUN_ANIMATION_NAME].speed = character.MoveSpeed / originalMoveSpeed;
			}
			if(character.animation[WALK_ANIMATION_NAME] != null) {
				character.animation[WALK_ANIMATION_NAME].speed = character.MoveSpeed / originalMoveSpeed;
			}
		}
	}
}
