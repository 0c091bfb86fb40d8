/*
 * Controls the freezeSkill flag on the GameCore PlayMaker FSM. Awake captures the flag's starting
 * value and collects the skill buttons under the current layout's skill control. UpdateValue sets
 * the flag from the buff value. When the Character on this object is player-owned, adding the buff
 * starts the buttons' debuff effect and Reset stops it.
 */
using UnityEngine;
using System.Collections.Generic;

public class FreezeSkillBuff : Buff {
	
	protected const string RESOURCE_EFFECT = "Effect/Item/curse/curse_effect";
	
	private Hero hero;
	
	private bool originalFreezeSkill;
	private PlayMakerFSM fsm;
	private HutongGames.PlayMaker.FsmBool freezeSkill;
	protected exSpriteAnimation effectAnimation;
	private List<SkillButton> skillButtons;
	
	override protected void Awake() {
		base.Awake();
		fsm = GameObject.Find ("GameCore").GetComponent<PlayMakerFSM>();
		freezeSkill = fsm.FsmVariables.GetFsmBool("freezeSkill");
		originalFreezeSkill = freezeSkill.Value;
		// The skill-control object is found by indexing GlobalConfig.GAMEOBJ_SKILLCONTROL with the
		// profile's layout setting cast to int, so each layout needs an entry there.
		SkillButton[] skillControls = GameObject.Find (GlobalConfig.GAMEOBJ_SKILLCONTROL[(int)Manager.UserProfileManager.LayoutSetting]).GetComponentsInChildren<SkillButton>();
		this.skillButtons = new List<SkillButton>(skillControls);
	}
	
	public override void AddBuff (BuffData buff)
	{
		base.AddBuff (buff);
		
		// Exceptions are logged as warnings, for example when there is no Character component. The
		// base AddBuff work has already run by then.
		try {
			if(this.GetComponent<Character>().UnitOwner == UnitOwner.Player) {
				for(int i = 0; i < skillButtons.Count; i++) {
					skillButtons[i].PlayDebuffEffect(true);
				}
			}
		} catch(System.Exception e) {
			Debug.LogWarning("FreezeSkillBuff AddBuff " + e.Message);
		}
	}
	
	override protected void Reset() {
		// Restores the captured flag rather than plain false, so a freeze that was set before
		// Awake remains in place.
		fsm.FsmVariables.GetFsmBool("freezeSkill").Value = originalFreezeSkill;
		
		if(this.GetComponent<Character>().UnitOwner == UnitOwner.Player) {
			for(int i = 0; i < skillButtons.Count; i++) {
				skillButtons[i].PlayDebuffEffect(false);
			}
		}
		
		Debug.Log ("Reset " + Time.realtimeSinceStartup);
	}
	
	override protected void UpdateValue(float value) {
		// Any nonzero value freezes skills, and exactly 0 unfreezes them.
		if(value == 0) {
			fsm.FsmVariables.GetFsmBool("freezeSkill").Value = false;
		} else {
			fsm.FsmVariables.GetFsmBool("freezeSkill").Value = true;
		}
	}
}
