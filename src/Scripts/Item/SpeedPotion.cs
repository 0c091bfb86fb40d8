/*
 * Usable item that, when the player presses it, gives the summoned hero a SpeedBuff built from its
 * definition's affectedKey, affectedValue and affectedDuration. Its pickup override is empty, so
 * no destroy event is sent on contact.
 */
using System.Collections;
using UnityEngine;

public class SpeedPotion : Item {

	private UnitManager unitManager;

	public SpeedPotion(){}
	
	protected override void Awake ()
	{
		base.Awake ();
		
		unitManager = GameObject.Find("GameCore").GetComponent<UnitManager>();
	}

	public override void TriggerEffect (Collider collider)
	{
	}

	public override bool TriggerEffect (GameEventType eventType, Hashtable args)
	{
		if(eventType == GameEventType.PlayerPressItem)
		{
			// The attributes are parsed before the sender check, so a missing or non-numeric value
			// throws even when use would be refused.
			string buffKey = itemDef.GetAttributeValue("affectedKey");
			float affectedValue = float.Parse(itemDef.GetAttributeValue("affectedValue"));
			float affectedDuration = float.Parse(itemDef.GetAttributeValue("affectedDuration"));
			
			if(args[ItemArgsKey.EventSender]==null)
			{
				Debug.Log("sender is null");

				return false;
			}
			
			Hero target =  unitManager.SummonedHero;
			
			
			BuffData data = new BuffData();
			data.id=buffKey;
			data.value=affectedValue;
			data.length=affectedDuration;
			
			// Speed buffs do not stack: use fails while the hero already has one, or when no hero
			// is summoned.
			if(target != null && target.GetComponent<SpeedBuff>()==null){

				AddBuff<SpeedBuff>(target,data);
			}else{
				return false;
			}
			
		}

		// Other event types return true without any effect.
		return true;
	}
	
}
