/*
 * Sets the GameCore FSM's summonInterval float to the buff value, and Reset restores the value
 * captured in Awake. Awake gathers the summon buttons under AutoHeroControl and those under the
 * current layout's summon control. Their debuff effect starts when the buff is added for a
 * player-owned Hero, provided the value is exactly -10 or the buff is effect-only. Reset stops the
 * effect for a player-owned Hero.
 */
using UnityEngine;
using System.Collections.Generic;

public class SummonCoolDownBuff : Buff {
	
	protected const string RESOURCE_EFFECT = "Effect/Item/silent/silent_effect";
	
	private double originalCoolDown;

	private PlayMakerFSM fsm;
	private HutongGames.PlayMaker.FsmFloat coolDown;
	private Hero unit;
	protected exSpriteAnimation effectAnimation;	
	private List<SummonButton> summonButtons;
	
	override protected void Awake() {
		base.Awake();
		fsm = GameObject.Find ("GameCore").GetComponent<PlayMakerFSM>();
		coolDown = fsm.FsmVariables.GetFsmFloat("summonInterval");
		originalCoolDown = coolDown.Value;
		// The Hero is searched for on this object and its children. The owner checks below
		// dereference it, so one must exist.
		unit = GetComponentInChildren<Hero>();
		AutoHeroSummonButton[] summonControls = GameObject.Find ("AutoHeroControl").GetComponentsInChildren<AutoHeroSummonButton>();
		SummonButton[] unitSummonControls = GameObject.Find (GlobalConfig.GAMEOBJ_SUMMONCONTROL[(int)Manager.UserProfileManager.LayoutSetting]).GetComponentsInChildren<SummonButton>();
		// AutoHeroSummonButton instances are stored in a List<SummonButton>, which compiles
		// because that type converts to SummonButton.
		this.summonButtons = new List<SummonButton>(summonControls);
		this.summonButtons.AddRange(unitSummonControls);
	}
	
	public override void AddBuff (BuffData buff)
	{
		base.AddBuff (buff);
		
		// Only the exact value -10 or an effect-only buff shows the debuff effect. Any other value
		// changes the interval without it.
		if(buff.value == -10 || buff.effectOnly) {
			if(unit.UnitOwner == UnitOwner.Player) {
				for(int i = 0; i < summonButtons.Count; i++) {
					summonButtons[i].PlayDebuffEffect(true);
				}
			}
		}
	}
	
	override protected void Reset() {
		// The original interval is held as a double and cast back to float for the FSM variable.
		fsm.FsmVariables.GetFsmFloat("summonInterval").Value = (float)originalCoolDown;
		if(unit.UnitOwner == UnitOwner.Player) {
			for(int i = 0; i < summonButtons.Count; i++) {
				summonButtons[i].PlayDebuffEffect(false);
			}
		}
	}
	
	override protected void UpdateValue(float value) {
		// The value replaces the interval: a value of 5 sets summonInterval to 5, whatever the
		// original was.
		fsm.FsmVariables.GetFsmFloat("summonInterval").Value = value;
	}
}
