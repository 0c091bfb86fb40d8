/*
 * Item that spawns a unit when its event fires: the definition's affectedValue is an internal unit
 * key, which ArmyUnitConfiguration maps to the definition whose Key is passed to
 * UnitManager.UnitSpawn.
 */
using UnityEngine;
using System.Collections;

public class SummonCreature : Item {

	private UnitManager unitManager;
	
	private ArmyUnitConfiguration unitConfig;

	public SummonCreature(){ }

	protected override void Awake ()
	{
		base.Awake ();
		
		unitManager = GameObject.Find("GameCore").GetComponent<UnitManager>();
		unitConfig = GameObject.Find("Configuration").GetComponent<ArmyUnitConfiguration>();
	}

	public override bool TriggerEffect (GameEventType eventType, Hashtable args)
	{	

		if(unitManager==null)return false;

		Debug.Log(name+" trigger Event");

		string unitKey = itemDef.GetAttributeValue("affectedValue");
		// The internal key must match a configured unit, since the result's Key is read directly.
		Definition unitDef = unitConfig.GetDefinitionByInternalKey(unitKey);

		unitManager.UnitSpawn(unitDef.Key);


		return true;
	}


}
