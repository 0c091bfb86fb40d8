/*
 * Grants daily login rewards on a seven-day cycle and one-off rewards, adding coins, gems and
 * items to the selected user profile. The day number is counted from a stored first-award date.
 * ShowDailyRewardPopup runs the daily check, which compares that number with the last awarded day,
 * picks the gift for the current position in the cycle and delivers it. ProcessOneOffReward queues
 * one-off rewards in a pending list, and DeliveryAward moves them to the received list. The
 * requireSave flag connects delivery to saving: the profile is saved when the popup reports that
 * it has finished showing.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class DailyRewardManager : MonoBehaviour {
	public const string KEY_PVP_FIRST_WON = "8";
	/// <summary>
	/// Length of the reward cycle. Days 7 and 14 map to gift 7, and day 8 wraps back to gift 1.
	/// </summary>
	public const int DAY_IN_CYCLE = 7;
	/// <summary>
	/// Set when ProcessDailyReward delivers a gift. RewardPopupHandler saves the profile and clears
	/// the flag once the popup finishes showing.
	/// </summary>
	private bool requireSave = false;
	/// <summary>
	/// One-based position in the cycle (1..7), used as index plus one into the configured daily
	/// gift list.
	/// </summary>
	private int awardGift = 1;
	
	public int AwardGift{ get{ return awardGift; } }
	/// <summary>
	/// One-based day count since the first award date. If that date is today the value is 1, and
	/// three days later it is 4. DateTime.Today is used, so the time of day is ignored.
	/// </summary>
	public int AwardDayVisited{ get{ return (DateTime.Today-Manager.UserProfileManager.FirstAwardDayTime).Days+1;} }
	
	public void Start () {
	}
	
	/// <summary>
	/// Queues a reward key unless it is already pending or received, so repeated calls for the same
	/// key add nothing.
	/// </summary>
	public void ProcessOneOffReward(string rewardKey){
		List<string> pendingRewards = Manager.UserProfileManager.PendRewardList;
		List<string> finishedRewards = Manager.UserProfileManager.RecRewardList;
		if(!finishedRewards.Contains(rewardKey) && !pendingRewards.Contains(rewardKey)){ //make sure the PVP won award only earn once
			pendingRewards.Add(rewardKey);
			// The list is assigned back through the property so that its setter sees the change.
			Manager.UserProfileManager.PendRewardList = pendingRewards;
		}
	}
	
	private void ProcessDailyReward(){
		
		Debug.Log(Manager.UserProfileManager.FirstAwardDayTime+" "+DateTime.Today);
		Debug.Log("Award Day  " + AwardDayVisited + " LastAwardDay " + Manager.UserProfileManager.LastAwardDay);
		
		// Maps the day count onto 1..7. Day 7 gives 7 rather than 0, and day 9 gives 2.
		awardGift = (AwardDayVisited % DAY_IN_CYCLE ==0)?DAY_IN_CYCLE:AwardDayVisited%DAY_IN_CYCLE;
		awardGift = Mathf.Max(0, awardGift);
		
		if(HasDailyReward()){
			
			// Number of days since the last award. A value of 1 means a consecutive visit and a
			// larger value means a gap. For example, last award on day 3 and a visit on day 6
			// gives 3, which resets the streak.
			int timeDifference = AwardDayVisited - Manager.UserProfileManager.LastAwardDay;
			
			requireSave = false;
			
			if(timeDifference>0){ //comeback, give out reward
				// A gap overrides the gift computed above: the cycle restarts at gift 1 and the
				// first award date moves to today.
				if(timeDifference>1){// comeback not consecutively
					awardGift = 1;
					Debug.Log("comeback in Day "+AwardDayVisited+" ,reset first award day");
					Manager.M3Wrapper.CompleteAction("comebackday"+AwardDayVisited+(string.Empty));
					
					// After this, AwardDayVisited evaluates to 1, so the LastAwardDay stored below
					// also becomes 1 and stays consistent with the new start date.
					Manager.UserProfileManager.FirstAwardDayTime = DateTime.Today;
					Debug.Log(Manager.UserProfileManager.FirstAwardDayTime);
				}else if(timeDifference == 1){//comeback consecutively
					Debug.Log("comeback in "+AwardDayVisited+" consecutively");
					Manager.M3Wrapper.CompleteAction("comebackday"+AwardDayVisited+(string.Empty));
				}
				
				// awardGift 1..7 indexes entries 0..6, so the configured daily gift list needs at
				// least seven entries.
				Definition gift = (Definition)Manager.GiftConfig.DailyRewardGift[awardGift-1];
				if(gift!=null){
					DeliveryAward(gift);
					// Saving is deferred to RewardPopupHandler, which runs after the popup opened
					// by ShowDailyRewardPopup finishes showing.
					requireSave=true;
				}	
			}
			
			// This is read after any reset above. Once it is stored, HasDailyReward returns false
			// for the rest of the day.
			Manager.UserProfileManager.LastAwardDay = AwardDayVisited;
		}
		
		
	}
	
	// Check if today is the day user can get the daily reward.
	// If user did not get daily gift today (daysVisited > lastCollectedDay)
	// then user can get the gift.
	public bool HasDailyReward(){
		// For example, visited day 5 with last award day 4 returns true. After processing, the
		// last award day is 5, so it returns false until the next calendar day.
		return AwardDayVisited>Manager.UserProfileManager.LastAwardDay;
	}
	
	/// <summary>
	/// Delivers a one-off reward by internal key and saves the profile at once, then opens the
	/// reward popup. The icon string lists each entry as icon name, comma, amount and semicolon,
	/// for example "icon_money,100;icon_gems,5;".
	/// </summary>
	public void ShowRewardPopup(string giftKey){
		
		Definition gift = Manager.GiftConfig.GetDefinitionByInternalKey(giftKey);
		
		Debug.Log("Show reward "+gift.Key+" to "+Manager.UserProfileManager.GetSelectedProfile().HeroKey);
		
		string icon = string.Empty;
		
		if(gift.AttributeMap.ContainsKey("Cookies")){
			icon = icon + "icon_money";
		    icon = icon + ","+(string)gift.AttributeMap["Cookies"] + ";";
		}
		
		if(gift.AttributeMap.ContainsKey("Gems")){
			icon = icon + "icon_gems";
		    icon = icon + ","+(string)gift.AttributeMap["Gems"] + ";";
		}
		
		// Every key in the ItemGift child must exist in the item config, because its "icon"
		// attribute is read without a check.
		Definition itemGift = (Definition)gift.ChildObjectMap["ItemGift"];
		foreach(string key in itemGift.AttributeMap.Keys){
			Definition item = Manager.ItemConfig.GetDefinitionByInternalKey(key);
			icon = icon + item.GetAttributeValue("icon");
			
			icon = icon + ","+(string)itemGift.AttributeMap[key] + ";";
		}
		
		// Delivery also moves the key from the pending list to the received list if it was
		// pending. This path saves immediately and does not set requireSave.
		DeliveryAward(gift);
		Manager.UserProfileManager.GetSelectedProfile().SaveUserProfile();
		
		Hashtable popupTable = new Hashtable();
		
		Localization localization = Localization.instance;
		
		popupTable.Add("PopupIcon","icon_caution");
		popupTable.Add("Title",localization.Get("txt_IAPSuccessTitle"));
		popupTable.Add("Message",localization.Get("txt_PVPRewardTop"));
		popupTable.Add("BottomMessage",localization.Get("txt_PVPRewardBottom"));
		popupTable.Add("ConfirmButtonLabel"," ");
		
		popupTable.Add("CloseButtonVisible","false");
		popupTable.Add("CancelButtonVisible","false");
		popupTable.Add("RewardedItem",icon);
		Manager.PopupManager.ShowPopup(PopupType.Reward,RewardPopupHandler,popupTable);
		
		
	}
	
	/// <summary>
	/// The reward is processed and delivered before the popup is shown. The popup receives an empty
	/// table.
	/// </summary>
	public void ShowDailyRewardPopup(){
		ProcessDailyReward();
		Hashtable popupTable = new Hashtable();
		Manager.PopupManager.ShowPopup(PopupType.DailyReward, RewardPopupHandler, popupTable);
	}
	
	/// <summary>
	/// Amounts are stored as strings and parsed with int.Parse, so any non-integer text throws.
	/// Each item goes into the before-game quantities if listed there, otherwise into the in-game
	/// quantities.
	/// </summary>
	private void DeliveryAward(Definition giftDef){
		
		Debug.Log("Delivery Award "+giftDef.Key+" to "+Manager.UserProfileManager.GetSelectedProfile().HeroKey);
		
		Definition gift = giftDef;
		
		
		if(gift.AttributeMap.ContainsKey("Cookies")){
			Debug.Log(Manager.UserProfileManager.GetSelectedProfile().Coins+"("+gift.AttributeMap["Cookies"]+") cookies");
			
			Manager.UserProfileManager.GetSelectedProfile().Coins += int.Parse((string)gift.AttributeMap["Cookies"]);
		}
		
		if(gift.AttributeMap.ContainsKey("Gems")){
			Debug.Log(Manager.UserProfileManager.GetSelectedProfile().Gems+"("+gift.AttributeMap["Gems"]+") gems");
			
			Manager.UserProfileManager.GetSelectedProfile().Gems += int.Parse((string)gift.AttributeMap["Gems"]);
		}
		
		//if the award is in to pendingReward, it will remove from it when delivery the award. 
		if(Manager.UserProfileManager.PendRewardList.Contains(giftDef.Key)){
			
			List<string> pendingRewards = Manager.UserProfileManager.PendRewardList;
			List<string> finishedRewards = Manager.UserProfileManager.RecRewardList;
			pendingRewards.Remove(giftDef.Key);
			Manager.UserProfileManager.PendRewardList = pendingRewards;
			
			finishedRewards.Add(giftDef.Key);
			Manager.UserProfileManager.RecRewardList = finishedRewards;
			
		}
		
		// Every gift definition must have an ItemGift child, because it is cast and enumerated
		// without a check.
		Definition itemGift = (Definition)gift.ChildObjectMap["ItemGift"];
		
		foreach(string key in itemGift.AttributeMap.Keys){
			// A key is credited only if the profile already has an entry for it. Keys found in
			// neither dictionary are skipped and not added.
			if(Manager.UserProfileManager.GetSelectedProfile().BeforeGameItemQty.ContainsKey(key)){
				Manager.UserProfileManager.GetSelectedProfile().BeforeGameItemQty[key] += int.Parse((string)itemGift.AttributeMap[key]);
			}else if(Manager.UserProfileManager.GetSelectedProfile().InGameItemQty.ContainsKey(key)){
				Manager.UserProfileManager.GetSelectedProfile().InGameItemQty[key] += int.Parse((string)itemGift.AttributeMap[key]);
			}
			Debug.Log(key+" "+float.Parse((string)itemGift.AttributeMap[key]));
		}
	}
	
	//when the reward message shown. there is a handler to be called. the response is the status you pressed
	private void RewardPopupHandler(PopupResponse response){
		
		// Only FinishShow triggers a save. The flag is cleared before saving, so a later
		// FinishShow without a new delivery does nothing.
		switch(response){
			case PopupResponse.FinishShow:
				if(requireSave){
					Debug.Log("Save Reward");
					requireSave = false;
					Manager.UserProfileManager.GetSelectedProfile().SaveUserProfile();
				}
				break;
			default:
				break;
		}
	}
}
