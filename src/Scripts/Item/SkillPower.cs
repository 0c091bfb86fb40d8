/*
 * Item whose event effect raises the attack damage attributes of every level of every skill
 * definition of each Hero found among the argument values, by affectedValue percent.
 */
using UnityEngine;
using System.Collections;

public class SkillPower : Item {
	
	public SkillPower(){ }

	protected override void Awake ()
	{
		base.Awake ();
	}

	public override bool TriggerEffect (GameEventType eventType, Hashtable args)
	{
		Debug.Log(GetType()+" trigger Event");

		foreach(string key in args.Keys)
		{
			if(args[key] is Hero)
			{
				Hero hero = ((Hero)args[key]);
				// affectedValue is a percentage: 20 turns a damage of 50 into 50 + 50*20*0.01 =
				// 60.
				float increaceAttackPercent = float.Parse(itemDef.GetAttributeValue("affectedValue"));
				
				foreach(Definition skillDef in hero.SpDef ){
					ArrayList levels = skillDef.LevelArray;
					
					for(int i=0;i<levels.Count;i++){
						ObjectLevelDefinition level = (ObjectLevelDefinition)levels[i];
						
						for(int attackKeyIndex=0;attackKeyIndex< Manager.SpConfig.KEY_ATTACK_DAMAGE.Length;attackKeyIndex++)
						{
							if(level.HasAttribute(Manager.SpConfig.KEY_ATTACK_DAMAGE[attackKeyIndex]))
							{
								float attackValue = float.Parse(level.GetAttributeValue(Manager.SpConfig.KEY_ATTACK_DAMAGE[attackKeyIndex]));

								// The new value is written back into the level definition, so a
								// second trigger compounds it: 60 becomes 72.
								level.SetAttributeValue(Manager.SpConfig.KEY_ATTACK_DAMAGE[attackKeyIndex],(attackValue + attackValue*increaceAttackPercent*0.01f).ToString());

							}
						}
						
					}
					
				}
				
			}
		}
		return true;
	}
}
