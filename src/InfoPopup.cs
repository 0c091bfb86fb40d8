/*
 * Adds an upgrade icon to the message popup. After the base setup it reads a Definition and a
 * Configuration from the hash. Army and environment unit configurations get a 3D model placed
 * beside the icon on the Popup layer. Other configurations get a sprite named by the definition's
 * icon attribute.
 */
using UnityEngine;
using System.Collections;

public class InfoPopup : MessagePopup 
{
	public const string ATTKEY_UPGRADE_TYPE = "UpgradeType";
	public const string ATTKEY_POPUP_DEFINITION = "Definition";
	public const string ATTKEY_POPUP_CONFIG = "Configuration";
	[SerializeField]
	private UISprite upgradeIcon;
	[SerializeField]
	private UISprite iconBase;
	[SerializeField]
	private UISprite iconShadow;
	private Definition def;
	private Configuration config;
	
	#region implemented abstract members of BasicPopup
	
	public override void SetupUI (Hashtable pAttributeHash)
	{
		base.SetupUI (pAttributeHash);
		def = (Definition)pAttributeHash[ATTKEY_POPUP_DEFINITION];
		config = (Configuration)pAttributeHash[ATTKEY_POPUP_CONFIG];
		if(config is ArmyUnitConfiguration || config is EnvUnitConfiguration){ // 마크3D가 지원되는 오브젝트
			GameObject unitObject = Manager.UpgradeManager.SetUpModel(def);
			// The model is parented next to the icon so it takes the icon's place, and its layer
			// is set recursively so every child is on Popup.
			unitObject.transform.parent = upgradeIcon.transform.parent;
			Manager.UpgradeManager.SetLayerRecursively(unitObject, LayerMask.NameToLayer("Popup"));
			// Portal is tested before D01, so a key containing both gets the Portal offset.
			if(def.Key.Contains("Portal")){
				unitObject.transform.localPosition = new Vector3(0,-55,-8);
			}else if(def.Key.Contains("D01")){
				unitObject.transform.localPosition = new Vector3(0,-40,-1);
			}else{
				unitObject.transform.localPosition = new Vector3(0,-55,-1);
			}
			unitObject.transform.localScale = Vector3.one;
			// The model replaces the flat icon; of the three sprites, only the shadow stays
			// visible.
			iconBase.enabled = false;
			upgradeIcon.enabled = false;
			iconShadow.enabled = true;
		}else if(def.AttributeMap["icon"] != null){
			upgradeIcon.spriteName = def.GetAttributeValue("icon");
			upgradeIcon.MakePixelPerfect();
			iconBase.enabled = true;
		}
		
		
	}
	
	#endregion
}
