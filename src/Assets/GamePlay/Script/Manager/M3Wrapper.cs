/*
 * Connects the game to the Muneris ad, app-event and virtual-store library. Start registers the
 * banner zones and a shared M3Callback. Scene changes then decide whether the bottom banner shows
 * and whether cached credits or text messages become popups. Named zones are triggered by
 * reporting app events with the zone's name. A purchase runs from PurchasePackage through a
 * loading popup, stored in loadingPopup, to one of the three onPurchase handlers, which close that
 * popup and report analytics. The cached coin and text fields on UserProfileManager are consumed
 * and cleared here, so each reward popup appears once.
 */
using UnityEngine;
using Muneris;
using Muneris.Takeover;
using Muneris.BannerAd;
using Muneris.AppEvent;
using Muneris.VirtualStore;
using System.Collections;
using System.Collections.Generic;

public class M3Wrapper : MonoBehaviour {

	/// <summary>
	/// Names passed to AppEvents.report by the load and show methods below; offers is also the
	/// takeover key for HasTakeover, and bannerAd is the zone registered in Start.
	/// </summary>
	public const string featureAd = "featured";
	public const string customerSupport = "customersupport"; 
	public const string offers = "offers";
	public const string bannerAd = "adZone";
	public const string moreapps = "moreapps";
	
	/// <summary>
	/// The two keys every entry built by LoadAdvBanner carries, and so the keys a caller of
	/// GetAdvBanner can expect on a non-empty result.
	/// </summary>
	public const string KEY_BANNER_URL = "url";
	public const string KEY_BANNER_IMG_URL = "imgUrl";

	/// <summary>
	/// Assigned only in Start; HideBannerAds reads its BannerAdResponse, so HideBannerAds called
	/// before Start runs dereferences null.
	/// </summary>
	public M3Callback callback;

	/// <summary>
	/// Filled by LoadAdvBanner; stays null until then, which GetAdvBanner treats the same as an
	/// empty list.
	/// </summary>
	private List<Dictionary<string, string>> advBanner;
	
	/// <summary>
	/// Static flag shared by every instance of this component.
	/// </summary>
	public static bool isShowedTackover = false;
	
	/// <summary>
	/// Set by PurchasePackage so the outcome handlers can close this exact popup through its
	/// showTicket; when it is null they force-hide message popups instead.
	/// </summary>
	private MessagePopup loadingPopup;
	
	// Use this for initialization
	void Start () {
		// The banner zones are registered before the callback is added, so Muneris.AddCallback
		// runs last in this setup.
		Takeovers.ShowBuiltinUI = true;
		BannerAds.SetDefaultBannerAd (BannerPosition.BOTTOM, BannerSize.IPHONE, true);
		BannerAds.RegisterBannerAd (bannerAd, BannerPosition.BOTTOM, BannerSize.IPHONE, true);
		callback = new M3Callback ();
		Muneris.Muneris.AddCallback (callback);
	}
	
	/// <summary>
	/// 先從User Profile Manager / cachedCoin 獲取credit, 購買reward, 獲得訊息
	/// </summary>
	public void GetCreditsAndMessages() {
		// Credits take priority: a pending text message is shown only on a call that finds no
		// credits, so each call shows at most one popup and the message waits in its cache.
		if( !GetCredits() ) {
			GetTxtMsg();
		}
	}
	
	/// <summary>
	/// Gets the credits.
	/// </summary>
	/// <returns><c>true</c>, if credits was gotten, <c>false</c> otherwise.</returns>
	public bool GetCredits() {
		// A positive cached amount is passed to Purchase negated and announced with CachedMsg.
		// Zero or a negative amount returns false without touching anything.
		int cachedCoins = Manager.UserProfileManager.CachedCoins;
		if ( cachedCoins > 0 ) {
			// 先扣除購買費用, 把IAP購買01的物品歸零
			Manager.UpgradeManager.Purchase(BuyUnit.Coins, -Manager.UserProfileManager.CachedCoins);
			
			Debug.Log("+++++++++ Show Credit popup ++++++++++++"); 
			Debug.Log("cachedCoins : " + cachedCoins + " , CachedMsg : " + Manager.UserProfileManager.CachedMsg);
			
			Hashtable ht = Manager.PopupConfig.GetMessageSettingHash("OK");
			ht.Add("Title", Localization.instance.Get("txt_IAPSuccessTitle"));
			ht.Add("Message", Manager.UserProfileManager.CachedMsg);
			ht.Add("ConfirmButtonLabel", "txt_OK");
			Manager.PopupManager.ShowPopup(ht);
			
			// Cleared after the popup is queued, so a second call returns false and the same
			// credit is not applied twice.
			Manager.UserProfileManager.CachedCoins = 0;
			return true;
		} else {
			return false;
		}
	}
	
	public void GetTxtMsg() {
		string msg = Manager.UserProfileManager.CachedTextMsg;
		// Null or empty means nothing is waiting; after display the cache is set to empty, so the
		// message appears once.
		if( msg != null && msg != string.Empty ) {
			Hashtable ht = Manager.PopupConfig.GetMessageSettingHash("OK");
			ht.Add("Title", " ");
			ht.Add("Message", msg);
			ht.Add("ConfirmButtonLabel", "txt_OK");
			Manager.PopupManager.ShowPopup(ht);
			
			Manager.UserProfileManager.CachedTextMsg = string.Empty;
		}
	}
	
	public void LoadAdsWithScene(Scene targetScene) {
		// Gameplay, opening and tutorial scenes hide the banner. Title hides it and still checks
		// messages. Profile, upgrade and lobby scenes request the banner and check messages.
		// Scenes not listed leave banner state unchanged and show no messages.
		switch(targetScene) {
			case Scene.PlayGame:
				HideBannerAds();
				break;
			case Scene.OP_Hero1:
				HideBannerAds();
				break;
			case Scene.OP_Hero2:
				HideBannerAds();
				break;
			case Scene.OP_Hero3:
				HideBannerAds();
				break;
			case Scene.Tutorial:
				HideBannerAds();
				break;
			case Scene.Title:
				HideBannerAds();
				CheckMessages(); // 轉到title就會檢查是否有讀取任何訊息（例如獲得coin）
				break;
			case Scene.UserProfile:
				LoadBannerAds();
				CheckMessages();
				break;
			case Scene.UpgradeMenu:
				LoadBannerAds();
				CheckMessages();
				break;
			case Scene.Lobby:
				LoadBannerAds();
				CheckMessages();
				break;
		}
	}
	
	// 每次放置有feature ad的地方都會在適當的時候load ad
	void OnApplicationPause(bool pause) {
		// Runs only on resume, and only in the four listed scenes. Random.Range(0f, 10f) > 7f
		// passes for about 30 percent of resumes, so most resumes show no featured ad.
		if( !pause ) {
			// 主要畫面換到前景時, 會把 feature ad 推到前面
			if( Manager.SceneManager.CurrentScene == Scene.Title ||
				Manager.SceneManager.CurrentScene == Scene.Option ||
			   	Manager.SceneManager.CurrentScene == Scene.UserProfile ||
			   	Manager.SceneManager.CurrentScene == Scene.MapSelection ) 
			{
				if( Random.Range(0f, 10f) > 7f ) {
					Debug.Log("[On Application Pause] - Feature Ad");
					LoadFeaturedAds();
				}
			}
		}
	}
	
	/**
	 * 完成初次action (Impr Per Action)
	 */
	public void CompleteAction(string actionName) {
		// PlayerPrefs acts as a one-time flag per action name, so each name is reported once per
		// install and repeat calls do nothing. The keys share PlayerPrefs with other keys such as
		// "SelectedHero", so an action with that name would never be reported.
		if( !PlayerPrefs.HasKey(actionName) ) {
			PlayerPrefs.SetInt(actionName, 1);
			Debug.Log(">>>> ||| PPA: " + actionName);
			AppEvents.report(actionName);
		}
	}
	
	/**
	 * 確認是否有可取得的cargo, 例如 credit / txt message
	 */
	public void CheckMessages() {
		GetCreditsAndMessages();
	}
	
	/**
	 * 取得Banner廣告
	 */
	public Dictionary<string, string> GetAdvBanner(){
		// Random.Range with int arguments excludes the maximum. With three banners the index is 0,
		// 1 or 2, so any banner can be returned.
		if( advBanner != null && advBanner.Count > 0 ) {
			int randomIndex = Random.Range(0, advBanner.Count);
			return advBanner[randomIndex];
		}
		// A new empty dictionary rather than null, so callers can test Count or ContainsKey
		// directly.
		return new Dictionary<string, string>();
	}
	
	/**
	 * 確認是否有offer可閱讀
	 */
	public bool HasOffers() {
		Debug.Log(">>>>>> M3Wrapper: HasOffers");
		// Asks the takeover system whether the "offers" zone has content; ShowOffers triggers it
		// by reporting the same name.
		return Takeovers.HasTakeover(offers);
	}
	
	/**
	 * 顯示 offer
	 */
	public void ShowOffers() {
		Debug.Log(">>>>>> M3Wrapper: ShowOffers");
		AppEvents.report(offers);
	}
	
	/**
	 * 讀取Banner Ads. 在menu at the bottom
	 */
	public void LoadBannerAds() {
		Debug.Log(">>>>>> M3Wrapper: LoadBannerAds");
		AppEvents.report(bannerAd);
	}
	
	/**
	 * 隱藏banner廣告 - 目前有兩種banner types - refresh style or carousel style.
	 */
	public void HideBannerAds() {
		// BannerAdResponse is read from the callback and may still be null, for example before any
		// banner response has arrived; hiding is then skipped.
		if( callback.BannerAdResponse != null ) {
			callback.BannerAdResponse.Hide();
		}
	}
	
	/**
	 * 讀取夾帶式廣告 - 在主畫面handles
	 */
	public void LoadFeaturedAds() {
		Debug.Log(">>>>>> M3Wrapper: LoadFeaturedAds() >>>>>>>>");
		AppEvents.report(featureAd);
	}
	
	public void ShowMoreApps () {
		AppEvents.report(moreapps);
	}

	public void ShowCustomerSupport () {
		AppEvents.report(customerSupport);
	}	
	
	public void LoadAdvBanner() {
		Debug.Log("Load Banner....");
		
		string banner = string.Empty;
		// A new list replaces the old one on every call, so earlier entries are dropped even when
		// nothing new is added.
		advBanner = new List<Dictionary<string, string>>();
		
		if( banner != null && banner != string.Empty ) {
			Hashtable ht = Muneris.Muneris.Instance.GetCargo();
			foreach( string key in ht.Keys ) {
				if( key == "advBanner" ) {
					IDictionary banners = (IDictionary)ht[key];
					Dictionary<string, string> aBanner = new Dictionary<string, string>();
					foreach ( string bannerKey in banners.Keys ) {
						// Only dictionary-valued entries are considered; an entry lacking url or
						// imgUrl is logged and skipped rather than added half-filled.
						if ( banners[bannerKey] is IDictionary ) {
							IDictionary bnDef = (IDictionary)banners[bannerKey];
							if ( bnDef.Contains(KEY_BANNER_URL) && bnDef.Contains(KEY_BANNER_IMG_URL) ) {
								aBanner = new Dictionary<string, string>();
								aBanner.Add(KEY_BANNER_URL, (string)bnDef[KEY_BANNER_URL] );
								aBanner.Add(KEY_BANNER_IMG_URL, (string)bnDef[KEY_BANNER_IMG_URL] );
								advBanner.Add(aBanner);
								Debug.Log("add banner id " + bannerKey + " : " + (string)bnDef[KEY_BANNER_URL] + " : " + (string)bnDef[KEY_BANNER_IMG_URL]);
							} else {
								Debug.Log("Banner id(" + bannerKey + ") url or imgUrl is missing, check envar setting");
							}
						}
					}				
				}
			}
		}
	} 
	
	/**
	 * 兌換金幣
	 * 改由Virtual Store控管
	 */
	public void TransferGemToCoin(int gemNum, int coinNum) {
		// The gem amount is passed as given and the coin amount negated, matching the negated
		// amount GetCredits uses when crediting coins.
		Manager.UpgradeManager.Purchase(BuyUnit.Gems, gemNum);
		Manager.UpgradeManager.Purchase(BuyUnit.Coins, -coinNum);
	}
	
	public void PurchasePackage(string packageKey) {
		// Stage level, hero key and hero level are attached to the purchase request event; all
		// three handlers below send the same set.
		int stageLevel = Manager.DungeonConfig.GetStageLevel(Manager.UserProfileManager.GetSelectedProfile().CurrentDungeon, Manager.UserProfileManager.GetSelectedProfile().CurrentStage);
		Hashtable ht = new Hashtable();
		ht.Add("ItemName", packageKey);
		ht.Add("Stage", stageLevel);
		ht.Add("SelectedHero", Manager.UserProfileManager.GetSelectedProfile().HeroKey);
		ht.Add("HeroLevel", Manager.UserProfileManager.GetSelectedProfile().HeroLevel);
		AppEvents.report("[Shop] Buy package Request ", ht);
		
		// The loading popup is shown before VirtualStore.Purchase starts, and stays until an
		// onPurchase handler hides it.
		loadingPopup = (MessagePopup)Manager.PopupManager.ShowPopup(Manager.PopupConfig.GetMessageSettingHash("loadingIAP"));
		VirtualStore.Purchase( packageKey );
	}
	
	public void onPurchaseSucceeded(string itemName) {
		// 將原本IAP購買的coin設為0
		Manager.UserProfileManager.CachedCoins = 0;
		
		Debug.Log(">>>> onPurchaseSucceeded: " + itemName);
		
		if( loadingPopup != null ) {
			Manager.PopupManager.HidePopup(loadingPopup.showTicket);
		} else {
			Manager.PopupManager.ForceHidePopup(PopupType.Message);
		}
		Definition itemDef = Manager.PackageConfig.GetDefinitionByInternalKey(itemName);
		// Enum.Parse throws if the package's unitType attribute names no BuyUnit member; quantity
		// must likewise parse as an int.
		BuyUnit unitType = (BuyUnit)System.Enum.Parse(typeof(BuyUnit), itemDef.GetAttributeValue("unitType"));
		int quantity = int.Parse(itemDef.GetAttributeValue("quantity"));
		// 購買之後, 扣除需要的金錢
		Manager.UpgradeManager.Purchase(unitType, -quantity);
		
		int stageLevel = Manager.DungeonConfig.GetStageLevel(Manager.UserProfileManager.GetSelectedProfile().CurrentDungeon, Manager.UserProfileManager.GetSelectedProfile().CurrentStage);
		Hashtable ht = new Hashtable();
		ht.Add("ItemName", itemName);
		ht.Add("Stage", stageLevel);
		ht.Add("SelectedHero", Manager.UserProfileManager.GetSelectedProfile().HeroKey);
		ht.Add("HeroLevel", Manager.UserProfileManager.GetSelectedProfile().HeroLevel);
		AppEvents.report("[Shop] Buy package", ht);
		
		// use PaidMoneyTotal to keep track of the money spent
		string tmp_paid = Manager.UserProfileManager.GetKeyPairConfig("PaidMoneyTotal");
		// A missing total starts from 0. The first three characters of price are skipped: with
		// price "USD0.99" and a stored total "1.99", 0.99 is added and "2.98" is saved.
		float paid_money_money = (tmp_paid == null) ? 0 : float.Parse(tmp_paid);		
		string price = itemDef.GetAttributeValue("price");
		paid_money_money += float.Parse(price.Substring(3));		
		Manager.UserProfileManager.AddKeyPairConfig("PaidMoneyTotal", paid_money_money.ToString());	
		
		Localization loc = Localization.instance;
		Hashtable ht2 = Manager.PopupConfig.GetMessageSettingHash("OK");
		ht2.Add("Title", loc.Get("txt_IAPSuccessTitle"));
		// The quantity fills the placeholder in the localized success text.
		ht2.Add("Message", (string.Format( loc.Get("txt_IAPSuccessMsg"),quantity)));
		Manager.PopupManager.ShowPopup(ht2);
	}
	
	public void onPurchaseFailed(string itemName) {
		Debug.Log(">>>> onPurchaseFailed: " + itemName);
		if( loadingPopup != null ) {
			Manager.PopupManager.HidePopup(loadingPopup.showTicket);
		} else {
			Manager.PopupManager.ForceHidePopup(PopupType.Message);
		}
		
		int stageLevel = Manager.DungeonConfig.GetStageLevel(Manager.UserProfileManager.GetSelectedProfile().CurrentDungeon, Manager.UserProfileManager.GetSelectedProfile().CurrentStage);
		Hashtable ht = new Hashtable();
		ht.Add("ItemName", itemName);
		ht.Add("Stage", stageLevel);
		ht.Add("SelectedHero", Manager.UserProfileManager.GetSelectedProfile().HeroKey);
		ht.Add("HeroLevel", Manager.UserProfileManager.GetSelectedProfile().HeroLevel);
		AppEvents.report("[Shop] Buy package Fail", ht);
		
		Localization loc = Localization.instance;
		string m = string.Empty;
		// CurrentStore is compared with the enum name "Google"; only that store gets a failure
		// popup.
		if( Manager.CurrentStore == System.Enum.GetName(typeof(Manager.Store), Manager.Store.Google) ) {
			m = string.Format(loc.Get("txt_IAPFailedMsgGoogle"), itemName);
		} else {
			// For any other store the method ends here: the failure has been logged and reported,
			// but the user sees no message.
			return;
		}
		Hashtable ht2 = Manager.PopupConfig.GetMessageSettingHash("OK");
		ht2.Add("Title", loc.Get("txt_IAPFailedTitle"));
		ht2.Add("Message", m);
		ht2.Add("ConfirmButtonLabel", "txt_OK");
		ht2.Add("PopupIcon", "icon_caution");
		Manager.PopupManager.ShowPopup(ht2);
	}
	
	public void onPurchaseCancelled(string itemName) {
		// A cancellation closes the loading popup and reports the event, but shows the user
		// nothing further.
		if( loadingPopup != null ) {
			Manager.PopupManager.HidePopup(loadingPopup.showTicket);
		} else {
			Manager.PopupManager.ForceHidePopup(PopupType.Message);
		}
		
		int stageLevel = Manager.DungeonConfig.GetStageLevel(Manager.UserProfileManager.GetSelectedProfile().CurrentDungeon, Manager.UserProfileManager.GetSelectedProfile().CurrentStage);
		Hashtable ht = new Hashtable();
		ht.Add("ItemName", itemName);
		ht.Add("Stage", stageLevel);
		ht.Add("SelectedHero", Manager.UserProfileManager.GetSelectedProfile().HeroKey);
		ht.Add("HeroLevel", Manager.UserProfileManager.GetSelectedProfile().HeroLevel);
		AppEvents.report("[Shop] Buy package Cancel", ht);
		
		Debug.Log(">>>> onPurchaseCancelled: " + itemName);
	}	
}
