/*
 * Fills a row of daily reward slots. DailyRewardPopup replaces the base UI setup without calling
 * it, and for each slot looks up the gift definition keyed by its 1-based day. DailyRewardContent
 * then shows the day label, the gem count, and a tint that marks days already reached.
 */
using UnityEngine;
using System.Collections;

public class DailyRewardContent : MonoBehaviour{

	private const float DRAW_REWARD_Y = -60.0f;
	private const float DRAW_REWARD_COOKIE = -10.0f;
	private const float DRAW_REWARD_GEMS = -120.0f;

	public const string KEY_IMAGE_AWARD = "daily_bar_5";
	public const string KEY_IMAGE_AWARD_HIGHLIGHT = "daily_bar_5_glow";
	[SerializeField] private UISprite			awardGlowImage;
	
	[SerializeField] private UISprite			gemsImage;
	[SerializeField] private UILabel			awardGems;
	
	[SerializeField] private UILabel			awardDay;
	
	public void SetupContent(Definition giftDef, bool highLight){
		
		Localization loc = Localization.instance;
		awardDay.text = string.Format(loc.Get("txt_Day"), giftDef.Key);
		
		// Gems are shown only when the Gems attribute exists and parses to a nonzero integer. The
		// sprite comes from the definition's Icon attribute.
		if(giftDef.AttributeMap.ContainsKey("Gems") && int.Parse(giftDef.GetAttributeValue("Gems")) != 0){
			gemsImage.spriteName = (string)giftDef.AttributeMap["Icon"];
			gemsImage.MakePixelPerfect();
			
			gemsImage.enabled = true;
			awardGems.enabled = true;
			awardGems.text = (string)giftDef.AttributeMap["Gems"];
		}else{
			gemsImage.enabled = false;
			awardGems.enabled = false;
		}
		
		if(highLight == false)
		{
			gemsImage.color =  new Color( 0.5f, 0.5f, 0.5f, 1f );
		}
		else
		{
			gemsImage.color =  new Color( 1f, 1f, 1f, 1f );
		}
	}
}


public class DailyRewardPopup : BasicPopup {	
	[SerializeField] private DailyRewardContent[] 	dailyRewardContentList;
	private Definition				def;
	private Configuration 			config;
	
	public override void SetupUI(Hashtable pAttributeHash){
		for( int i=0; i < dailyRewardContentList.Length; i++ ){

			// Slot i is highlighted while AwardGift exceeds i, so an AwardGift of 3 lights slots 0
			// to 2, which are days 1 to 3.
			bool highLight =  Manager.DailyRewardManager.AwardGift > i ? true : false;
			Definition giftDef = Manager.GiftConfig.GetDefinitionByInternalKey((i+1).ToString());
			
			dailyRewardContentList[i].SetupContent(giftDef, highLight);
		
		}
	}
}
