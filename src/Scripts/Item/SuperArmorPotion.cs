/*
 * Potion that goes into the profile on pickup and, when used, makes the hero invincible for
 * affectedDuration by adding an InvincibleBuff. The buff carries an Armor entry of value 100000
 * and the Invulnerable visual effect at the Top anchor.
 */
using UnityEngine;
using System.Collections;

public class SuperArmorPotion : Item {
	
	private UnitManager unitManager;

	private Hero hero;

	public SuperArmorPotion(){
	
	}

	protected override void Awake ()
	{
		base.Awake ();
		
		unitManager = GameObject.Find("GameCore").GetComponent<UnitManager>();
		hero = unitManager.SummonedHero;

	}
	
	public override void TriggerEffect(Collider collider)
	{
		font.text = "X 1";

		Manager.Audio.SoundControl.PlaySFX((int)SoundControl.InGameSFX.PickItem);

		AddToUserProfile(1);
		
		PlayGetItemEffect();
		
		SentDestoryEvent();
	}
	
	public override bool TriggerEffect (GameEventType eventType, Hashtable args)
	{
		// In PVE and FakePVP the hero is refreshed from UnitManager; in PVP, or when there is no
		// sender, the hero cached at Awake is used.
		if(args[ItemArgsKey.EventSender]!=null)
		{
			switch(Manager.UserProfileManager.GetSelectedProfile().GameMode)
			{
			case GamePlayMode.PVE:
			case GamePlayMode.FakePVP:
				hero = unitManager.SummonedHero;
				break;
			case GamePlayMode.PVP:
				break;
			}

		}

		return addBuff ();
	}

	private bool addBuff()
	{
		// Invincibility does not stack or extend: use fails while the hero already has an
		// InvincibleBuff, or when there is no hero.
		if(hero != null && hero.GetComponent<InvincibleBuff>() == null) {
			float affectedDuration = float.Parse(itemDef.GetAttributeValue("affectedDuration"));
			BuffData data = new BuffData();
			data.id="Armor";
			data.value=100000;
			data.length=affectedDuration;
			data.visualEffectName="Invulnerable";
			data.visualEffectAnchor="Top";
			InvincibleBuff buff = hero.gameObject.AddComponent<InvincibleBuff>();
			buff.AddBuff(data);
		}
		else {
			return false;
		}
	
		return true;
	}
	
}
