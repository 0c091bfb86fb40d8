/*
 * Sets the GameCore FSM's skillCDSpeed float to the buff value, replacing it rather than
 * offsetting it. Reset restores the value captured in Awake and ends any effect animation or item
 * effect that is attached.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillCoolDownBuff : Buff {

	protected const string RESOURCE_EFFECT = "Prefabs/Effects/Item/ItemEffect";
	
	private Hero hero;
	
	private double originalCoolDown;

	private PlayMakerFSM fsm;
	private HutongGames.PlayMaker.FsmFloat coolDown;
	private Dictionary<string, string> originalDefList;
	protected exSpriteAnimation effectAnimation;	
	private ItemEffect itemEffect;
	private InGamePanel inGamePanel;
	private PlayMakerFSM gameCoreFsm;
	
	private float originalSkillCDSpeed;
	
	override protected void Awake() {
		base.Awake();
		inGamePanel = GameObject.Find ("InGamePanel").GetComponent<InGamePanel>();
		gameCoreFsm = GameObject.Find ("GameCore").GetComponent<PlayMakerFSM>();
		// This is captured only once, in Awake, so any change made to skillCDSpeed elsewhere while
		// the buff is active is overwritten on Reset.
		originalSkillCDSpeed = gameCoreFsm.FsmVariables.GetFsmFloat("skillCDSpeed").Value;
		hero = this.GetComponent<Hero>();
	}
	
	public override void AddBuff (BuffData buff)
	{
		base.AddBuff (buff);
	}
	
	override protected void Reset() {
		gameCoreFsm.FsmVariables.GetFsmFloat("skillCDSpeed").Value = originalSkillCDSpeed;
		if(effectAnimation != null) {
			// Destroys the whole game object that holds the effect animation, not just the
			// component.
			GameObject.Destroy(effectAnimation.gameObject);
		}
		
		if(this.itemEffect != null) {
			itemEffect.EndBuff();
		}
		
		Debug.Log ("Reset " + Time.realtimeSinceStartup);
	}
	
	override protected void UpdateValue(float value) {
		// For example, a value of 2 sets skillCDSpeed to exactly 2, whatever the captured speed
		// was.
		gameCoreFsm.FsmVariables.GetFsmFloat("skillCDSpeed").Value = value;
	}
}
