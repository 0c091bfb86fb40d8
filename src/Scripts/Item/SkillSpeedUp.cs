/*
 * Item with two event effects. On HeroSummon it shortens attackCoolDown by affectedValue percent
 * on each skill definition of the Hero in the arguments and records the original per skill key;
 * OnDisable writes those originals back into that hero's SP list from SpConfig. On PlayerPressItem
 * it builds buff data from the definition and adds a SkillCoolDownBuff or FreezeSkillBuff to the
 * summoned hero, chosen by the item key.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class SkillSpeedUp : Item {

	private UnitManager unitManager;

	private string targetKey;

	private Dictionary<string,float> originalCoolDownDict;

	public SkillSpeedUp(){ }
	
	protected override void Awake ()
	{
		base.Awake ();
		
		unitManager = GameObject.Find("GameCore").GetComponent<UnitManager>();		
	}

	public void Reset()
	{
		Debug.Log("Reset "+ Time.realtimeSinceStartup);
	}

	public void OnDisable()
	{

		
		// Restoring needs a HeroSummon trigger first; until then neither field is set and nothing
		// changes.
		if(targetKey!=null && originalCoolDownDict!=null)
		{
			List<Definition> spList = Manager.SpConfig.GetHeroSPList(targetKey);
			
			
			
			foreach(Definition def in spList)
			{
				
				Hashtable hash = def.AttributeMap;
				// Only skills recorded at summon are restored, matched by definition key.
				if(hash.ContainsKey("attackCoolDown") && originalCoolDownDict.ContainsKey(def.Key))
				{
					hash["attackCoolDown"] = originalCoolDownDict[def.Key].ToString();
				}
				
				
			}
		}
	}

	public override bool TriggerEffect (GameEventType eventType, Hashtable args)
	{

		Debug.Log(GetType()+" trigger Event");

		if(eventType == GameEventType.HeroSummon)
		{
			// A new dictionary on each summon keeps only the latest summon's originals.
			originalCoolDownDict = new Dictionary<string, float>();
			
			foreach(string key in args.Keys)
			{
				if(args[key] is Hero)
				{
					Hero hero = (Hero)args[key];
					targetKey = hero.HeroKey;
					float coolDownReducePercent = float.Parse(itemDef.GetAttributeValue("affectedValue"));
					
					foreach(Definition skillDef in hero.SpDef )
					{
						
						Hashtable hash = skillDef.AttributeMap;
						
						if(hash.ContainsKey("attackCoolDown"))
						{
							float coolDown = float.Parse((string)hash["attackCoolDown"]);
							// A cooldown of 4 with affectedValue 25 becomes 4 - 4*25*0.01 = 3, and
							// 4 is recorded.
							hash["attackCoolDown"] = (coolDown - coolDown*coolDownReducePercent*0.01f).ToString();
							
							// Add throws if the same skill key is recorded twice in one summon.
							originalCoolDownDict.Add(skillDef.Key,coolDown);
						}
						
						
						
						
					}
					
				}
			}
		}
		else if(eventType == GameEventType.PlayerPressItem)
		{
			string buffKey = itemDef.GetAttributeValue("affectedKey");
			float affectedValue = float.Parse(itemDef.GetAttributeValue("affectedValue"));
			float affectedDuration = float.Parse(itemDef.GetAttributeValue("affectedDuration"));
			string targetType = itemDef.GetAttributeValue("target");

			// Use fails when the definition has no target attribute, there is no sender, or no
			// hero is summoned.
			if(targetType==null || args[ItemArgsKey.EventSender]==null || unitManager.SummonedHero==null) return false;

			Hero target = null;
			
			target = unitManager.SummonedHero;			
			
			BuffData data = new BuffData();
			data.id=buffKey;
			data.value=affectedValue;
			data.length=affectedDuration;
			
			// Any other item key builds the data but adds no buff, and the method still returns
			// true.
			if(itemDef.Key == "CI23_SkillSpeedUp"){
				AddBuff<SkillCoolDownBuff>(target,data);
			}else if(itemDef.Key == "CI24_FreezeSkill"){
				AddBuff<FreezeSkillBuff>(target,data);
			}

		}
		
		return true;
	}
}
