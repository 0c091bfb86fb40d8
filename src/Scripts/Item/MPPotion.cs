/*
 * Potion that goes into the profile on pickup and, when used, adds its definition's affectedValue
 * to the player's MP. The hero is taken from the UnitManager on GameCore at Awake, and again on
 * each use in PVE and FakePVP. In PVP the stored hero is kept, so MP is added only while that hero
 * is still the summoned one.
 */
using UnityEngine;
using System.Collections;


public class MPPotion : Item {
	
	private Character hero;
	
	private UnitManager unitManager;
	
	private MPGenerator mpGenerator;
	
	public MPPotion(){
		
		
	}

	protected override void Awake ()
	{
		base.Awake ();
		
		unitManager = GameObject.Find("GameCore").GetComponent<UnitManager>();
		
		mpGenerator = unitManager.gameObject.GetComponent<MPGenerator>();
		
		hero = unitManager.SummonedHero;

	}
	
	public override void TriggerEffect(Collider collider)
	{
		font.text = "X 1";
		
		Manager.Audio.SoundControl.PlaySFX((int)SoundControl.InGameSFX.PickMP);

		
		AddToUserProfile(1);
		
		PlayGetItemEffect();
		
		SentDestoryEvent();
	}
	
	public override bool TriggerEffect (GameEventType eventType, Hashtable args)
	{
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
		
		if(mpGenerator!=null)
		{
			string key = "affectedValue";
			
			
			if(itemDef!=null && itemDef.AttributeMap.ContainsKey(key) && hero == unitManager.SummonedHero)
			{
				// Use is refused with false once MP has reached capacity; below capacity the full
				// value is added, so 90 of 100 plus 20 gives 110.
				if(MPGenerator.PlayerMP<mpGenerator.Capacity)
				{
					MPGenerator.PlayerMP += int.Parse((string)itemDef.AttributeMap[key]);
					
					switch(Manager.UserProfileManager.GetSelectedProfile().GameMode)
					{
					case GamePlayMode.PVP:
					case GamePlayMode.FakePVP:
						break;
						
						
					}					
				}
				else
				{
					return false;
				}

			}			
			else{
				
			}
		}

		
		// The sound plays on every true return, including when no MP was added because the
		// definition or hero check failed.
		Manager.Audio.SoundControl.PlaySFX((int)SoundControl.InGameSFX.PickMP);
		
		return true;
	}
}
