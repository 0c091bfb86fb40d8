/*
 * Item that goes into the profile on pickup and, when used with a sender, gives the summoned hero
 * a SummonCoolDownBuff whose value is the definition's affectedValue and whose length is its
 * affectedDuration.
 */
using UnityEngine;
using System.Collections;

public class SummonCoolDown : Item {
	
	private Hero hero;
	
	private UnitManager unitManager;
	
	public SummonCoolDown(){
		
		
	}
	
	protected override void Awake ()
	{
		base.Awake ();
		
		unitManager = GameObject.Find("GameCore").GetComponent<UnitManager>();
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
		if(args[ItemArgsKey.EventSender]!=null)
		{
			float summonInterval = float.Parse(itemDef.GetAttributeValue("affectedValue"));
			float affectedDuration = float.Parse(itemDef.GetAttributeValue("affectedDuration"));

			BuffData data = new BuffData();
			data.id="SummonCoolDown";
			data.value=summonInterval;
			data.length=affectedDuration;
			
			// The hero is read at use time, so a hero summoned after this item woke still receives
			// the buff.
			hero = unitManager.SummonedHero;
			return addBuff(data);
		}
		
		return false;
	}
	
	private bool addBuff(BuffData buffData)
	{
		if(hero != null) {
			SummonCoolDownBuff buff=hero.GetComponent<SummonCoolDownBuff>();

			// The first use adds the component with this data, and later uses stack onto it; with
			// no summoned hero the method returns false.
			if(buff==null ){
				SummonCoolDownBuff cd = hero.gameObject.AddComponent<SummonCoolDownBuff>();
				cd.AddBuff(buffData);
				
				
			}else{
				buff.AddStack(buffData);
			}
		}
		else {
			return false;
		}

		return true;
	}


	
	
}
