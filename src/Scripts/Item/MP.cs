/*
 * Pickup item that adds its definition's affectedValue to the shared static PlayerMP, plays its
 * get-item effect and sends the destroy event.
 */
using UnityEngine;

public class MP : Item {
	
	public MP(){
		
		
	}
	
	public override void TriggerEffect(Collider collider)
	{
	
		MPGenerator generator = GameObject.Find("GameCore").GetComponent<MPGenerator>();

		if(generator != null)
		{
			string affectedKey = "affectedValue";
			
			// A missing definition or key leaves MP unchanged, but the pickup still completes.
			if(itemDef!=null && itemDef.AttributeMap.ContainsKey(affectedKey))
			{
				MPGenerator.PlayerMP += int.Parse((string)itemDef.AttributeMap[affectedKey]);
			}

		}
		
		PlayGetItemEffect();
		
		SentDestoryEvent();
	}
	
	public override void PlaySfx(){
		
		Manager.Audio.SoundControl.PlaySFX((int)SoundControl.InGameSFX.PickMP);

		
	}

}
