/*
 * A picked-up coin: it reads affectedValue from the item definition when present, adds to the
 * profile, plays the pickup effect and sends the destroy event.
 */
using UnityEngine;

public class Coins : Item {
	
	public override void TriggerEffect(Collider collider)
	{
		string affectedKey = "affectedValue";
		
		if(itemDef!=null && itemDef.AttributeMap.ContainsKey(affectedKey))
		{
			affectedValue = float.Parse((string)itemDef.AttributeMap[affectedKey]);
		}
		
		AddToUserProfile(1);
		
		PlayGetItemEffect();
		
		SentDestoryEvent();
	}
	
	public override void PlaySfx(){
		
		Manager.Audio.SoundControl.PlaySFX((int)SoundControl.InGameSFX.PickCoin);
	}
}
