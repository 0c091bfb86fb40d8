/*
 * Usable item whose event effect reads affectedValue from its definition and sets it as the
 * BonusRound of the DropItemsManager on GameCore.
 */
using System.Collections;
using UnityEngine;

public class LuckyPotion : Item {


	private DropItemsManager dropItemManager;

	public LuckyPotion(){ }

	protected override void Awake ()
	{
		base.Awake ();

		dropItemManager = GameObject.Find("GameCore").GetComponent<DropItemsManager>();
	}

	public override bool TriggerEffect (GameEventType eventType, Hashtable args)
	{
		// Without a DropItemsManager the method returns false and BonusRound is left unchanged.
		if(dropItemManager==null)return false;

		Debug.Log(GetType()+" trigger Event");
		affectedValue = float.Parse((string)ItemDef.AttributeMap["affectedValue"]);

		dropItemManager.BonusRound = affectedValue;
		return true;
	}
}
