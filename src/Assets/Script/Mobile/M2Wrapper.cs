/*
 * Turns rewards buffered in the selected user profile into game actions and reports one-time app
 * events. GetCredits takes the coins and message that M3Callback.OnProductMessageReceive stores in
 * UserProfileManager, applies the coins through UpgradeManager.Purchase and shows a message popup.
 * CompleteAction reports a named event to the Muneris app-event service at most once per device,
 * using a PlayerPrefs key as the marker.
 */
using UnityEngine;
using System.Collections;
using System;

public class M2Wrapper: MonoBehaviour {
    // AdAction row names	
    public const string KEY_BANNER_URL = "url";
    public const string KEY_BANNER_IMG_URL = "imgUrl";
    public static bool isShowedTackover = false;
    
    /// <summary>
    /// The cached coins are read and the cache is reset to 0 before the purchase call, so a second
    /// call with nothing cached does nothing and the same coins are not applied twice.
    /// </summary>
    public void GetCredits() {	
        int CoinsToAdd = Manager.UserProfileManager.CachedCoins;
		
		if (CoinsToAdd > 0) {
			Manager.UserProfileManager.CachedCoins = 0;
			// pop up an informational dialog		
			Localization local = Localization.instance;
			
			Hashtable propMsg = new Hashtable();
			
			if (CoinsToAdd > 0) {
				propMsg.Add("Title",local.Get("txt_IAPSuccessTitle"));	
				Debug.Log(">>> M2 Wrapper: Manager.UpgradeManager.Purchase");
				// The cached amount is negated before Purchase is called; with 50 cached coins the
				// call is Purchase(BuyUnit.Coins, -50).
				Manager.UpgradeManager.Purchase(BuyUnit.Coins, -CoinsToAdd);
			}
			
			// CachedMsg holds the text of the latest non-IAP product message, set together with
			// CachedCoins in M3Callback.
			propMsg.Add("Message",Manager.UserProfileManager.CachedMsg);
			propMsg.Add("PopupIcon","icon_caution");
			// The popup gets a single-space confirm label, and its cancel and close buttons are
			// hidden.
			propMsg.Add("ConfirmButtonLabel"," ");
			propMsg.Add("CancelButtonVisible","False");
			propMsg.Add("CloseButtonVisible","false");
			Manager.PopupManager.ShowPopup(PopupType.Message,null,propMsg);
		}
        
    }
	
	/// <summary>
	/// The action name is the PlayerPrefs key: the first call stores 1 and reports the event, and
	/// later calls with the same name, in this or later sessions, do nothing.
	/// </summary>
	public void CompleteAction(string actionName) {
		if (!PlayerPrefs.HasKey(actionName)) {
			PlayerPrefs.SetInt(actionName, 1);
			Muneris.AppEvent.AppEvents.report(actionName);
		}
		
	}

	
	public void CheckMessages() {
	}
	
    public void LoadAdvBanner() {
        Debug.Log("Load Banner....");
        
        string ImageFilePath = String.Empty;
        try {
        } catch (Exception ex) {
            Debug.LogWarning("Fail to get Envar, " + ex.Message);
        }
        
	}
	
	public bool HasOffers() {
		return false;
    }
    
    public void ShowOffers() {
    }
	
	public void LoadBannerAds()
	{
	}
	
	public void HideBannerAds()
	{
	}
	
	public void LoadFeaturedAds() {
    }
    
    public void ShowMoreApps() {
    }
    
    public void ShowCustomerSupport() {
    }
    
    
    
    public void TransferGemToCoin(int gemNum, int coinNum) {
    }
    
    public void PurchasePackage(string packageKey) {
    }
    
    
    public void onPurchaseSucceeded(string itemName) {
    }
    
    public void onPurchaseFailed(string itemName) {
    }
    
    public void onPurchaseCancelled(string itemName) {
    }
}
