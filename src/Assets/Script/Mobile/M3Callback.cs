/*
 * Receives Muneris SDK callbacks for banner ads, push and text messages, crash reports, version
 * checks, app-state backup, Facebook, takeovers, app events and virtual-store purchases, and sends
 * each one to the debug log through the private Log helper. A few handlers also change game state.
 * Incoming messages store their text in UserProfileManager.CachedTextMsg. Non-IAP product messages
 * add their quantity to CachedCoins and set CachedMsg, which M2Wrapper.GetCredits later pays out.
 * Purchase outcomes are forwarded to Manager.M3Wrapper by package id. The ConflictResolution
 * property decides how app-state conflicts are settled, and the last loaded banner response is
 * kept in BannerAdResponse.
 */
using System;
using System.Collections;
using System.Reflection;
using Muneris.BannerAd;
using Muneris.PushNotification;
using Muneris.CrashReport;
using Muneris.AppVersionCheck;
using Muneris.Takeover;
using Muneris.Facebook;
using Muneris.VirtualStore;
using Muneris.AppState;
using Muneris.AppEvent;
using UnityEngine;
using Muneris;
using System.Linq;

public class M3Callback : IMunerisCallback, IProductPurchaseStatusCallback, IFacebookSessionCallback, IFacebookDialogCallback, 
    IFacebookApiCallback, ITakeoverCallback, IAppEventCallback, IProductMessageCallback, IAppStateCallback, ITextMessageCallback,
	IUntypedMessagecallback, IPushMessageCallback, IPushNotificationCallback, ICrashReportCallback, IAppVersionCheckCallback, IBannerAdCallback {
    
	public enum AppStateConflictResolution { Replace, Restore } 
    /// <summary>
    /// Replace is the enum's first member, so when this property is never set, conflicts are
    /// resolved with Replace.
    /// </summary>
    public AppStateConflictResolution ConflictResolution { get; set; }
	
	/// <summary>
	/// Holds the response from the most recent OnBannerAdLoad; it is null until the first load and
	/// is not cleared on dismiss or failure.
	/// </summary>
	public BannerAdResponse BannerAdResponse {get; private set;}
	
	/// <summary>
	/// Banner init, dismiss and failure are only logged; only the load callback keeps state.
	/// </summary>
	public void OnBannerAdInit(BannerAdEvent bannerAdEvent) {
        Log("brown", MethodInfo.GetCurrentMethod(), bannerAdEvent);
	}
	public void OnBannerAdLoad(BannerAdEvent bannerAdEvent, BannerAdResponse bannerAdResponse) {
		Log("brown", MethodInfo.GetCurrentMethod(), bannerAdEvent, bannerAdResponse);
		BannerAdResponse = bannerAdResponse;
	}
	public void OnBannerAdDismiss(BannerAdEvent bannerAdEvent) {
        Log("brown", MethodInfo.GetCurrentMethod(), bannerAdEvent);
	}
	public void OnBannerAdFail(BannerAdEvent bannerAdEvent, MunerisException e) {
		Log("brown", MethodInfo.GetCurrentMethod(), bannerAdEvent, e);
	}
	
	/// <summary>
	/// The new version is not passed to Log, so only the method name is recorded.
	/// </summary>
	public void OnNewVersionAvailable(NewAppVersion newAppVersion) {
        Log("red", MethodInfo.GetCurrentMethod());
	}
	
	public void OnPushMessageReceive(PushMessage pushMessage) {
        Debug.Log("+++++++++ PUSH MESSAGE RECIEVE ++++++++++++");
        
        Log("yellow", MethodInfo.GetCurrentMethod(), pushMessage);
        // Each new message overwrites CachedTextMsg, so only the text of the latest push, untyped
        // or text message is kept.
        Manager.UserProfileManager.CachedTextMsg = pushMessage.ToString();
	}
	
	
	public void OnUntypedMessageReceive(Message message) {
        Debug.Log("+++++++++ UNTYPED MESSAGE RECIEVE ++++++++++++");

        Log("olive", MethodInfo.GetCurrentMethod(), message);

        Manager.UserProfileManager.CachedTextMsg = message.ToString();
	}
    public void OnTextMessageReceive(TextMessage textMessage) {
        Debug.Log("+++++++++ PUSH TEXT RECIEVE ++++++++++++");

        Log("olive", MethodInfo.GetCurrentMethod(), textMessage);

        Manager.UserProfileManager.CachedTextMsg = textMessage.ToString();
        
    }
	
	/// <summary>
	/// Push registration callbacks only log the registration id or the exception.
	/// </summary>
	public void OnGooglePushRegister(string registrationId) {
        Log("white", MethodInfo.GetCurrentMethod(), registrationId);
	}
	public void OnGooglePushUnregister(string registrationId) {
        Log("white", MethodInfo.GetCurrentMethod(), registrationId);
	}
	
	public void OnGooglePushRegistrationFail(PushRegistrationException e) {
        Log("white", MethodInfo.GetCurrentMethod(), e);
	}
	
	public void OnPushRegister(string registrationId) {
        Log("white", MethodInfo.GetCurrentMethod(), registrationId);
	}
	public void OnPushRegistrationFail(PushRegistrationException e) {
        Log("white", MethodInfo.GetCurrentMethod(), e);
	}
	
    public void OnPreviousCrashDetect() {
        Log("yellow", MethodInfo.GetCurrentMethod());
   }
    
    public void OnAppStateBackupComplete(string owner) {
        Log("white", MethodInfo.GetCurrentMethod(), owner);
    }
    public void OnAppStateBackupFail(string owner, AppStateException e) {
        Log("white", MethodInfo.GetCurrentMethod(), owner);
    }
    public void OnAppStateRestoreComplete(string owner) {
        Log("white", MethodInfo.GetCurrentMethod(), owner);
    }
    public void OnAppStateRestoreFail(string owner, AppStateException e) {
        Log("white", MethodInfo.GetCurrentMethod(), owner, e);
    }
    /// <summary>
    /// The conflict is resolved immediately inside the callback: Replace when ConflictResolution is
    /// Replace, Restore for any other value.
    /// </summary>
    public void OnAppStateConflict(string owner, AppStateConflict appStateConflict) {
        Log("white", MethodInfo.GetCurrentMethod(), owner, appStateConflict);
        if (ConflictResolution == AppStateConflictResolution.Replace)
            appStateConflict.Replace();
        else
            appStateConflict.Restore();
    }
    
    public void OnProductMessageReceive(ProductMessage productMessage) {
        Debug.Log("+++++++++ ON PRODUCT RECIEVE ++++++++++");
        Debug.Log("Text: " + productMessage.GetText());
        Debug.Log("Source: " + productMessage.Source);
        Debug.Log("Type: " + productMessage.GetType());
        Debug.Log("Quantity: " + productMessage.Quantity + ", " + productMessage.Product.Id);      
        
        // Every product message is logged, but only those whose Source is not "iap" are credited.
        // Quantities add up, so two messages of 20 and 30 leave CachedCoins at 50 until GetCredits
        // pays them out, while CachedMsg keeps only the latest text.
        if (productMessage.Source != "iap") {
            Manager.UserProfileManager.CachedMsg = productMessage.GetText();
            Manager.UserProfileManager.CachedCoins += productMessage.Quantity;
        }
        Log("green", MethodInfo.GetCurrentMethod(), productMessage);
    }

	/// <summary>
	/// The event name is not passed to Log; only the args table is logged.
	/// </summary>
	public void OnEvent(string eventName, Hashtable args) {
        Debug.Log("+++++++++ ON EVENT ++++++++++++");
        Log("green", MethodInfo.GetCurrentMethod(), args);
	}
    
    public void OnProductPurchaseComplete(ProductPackage productPackage) {
        Debug.Log(">>>>>> OnProductPurchaseComplete ++++++++++++");
        Debug.Log("Name: " + productPackage.Name);
        Debug.Log("ObjectId: " + productPackage.ObjectId);
        Debug.Log("PackageId: " + productPackage.PackageId);
        Log("green", MethodInfo.GetCurrentMethod(), productPackage);
         
		// This handler adds no coins itself; completion, failure and cancellation each forward
		// only the PackageId to Manager.M3Wrapper.
		Manager.M3Wrapper.onPurchaseSucceeded(productPackage.PackageId);
    }
	
	public void OnProductPurchaseFail(ProductPackage productPackage, VirtualStoreException e) {
        Debug.Log(">>>>>> OnProductPurchaseFail ++++++++++++");
        Log("green", MethodInfo.GetCurrentMethod(), productPackage, e);
		Manager.M3Wrapper.onPurchaseFailed(productPackage.PackageId);
	}
	
	public void OnProductPurchaseCancel(ProductPackage productPackage) {
        Debug.Log(">>>>>> OnProductPurchaseCancel ++++++++++++");
        Log("green", MethodInfo.GetCurrentMethod(), productPackage);
		Manager.M3Wrapper.onPurchaseCancelled(productPackage.PackageId);
	}

	/// <summary>
	/// Restore results are only logged; no package in the list is forwarded or credited.
	/// </summary>
	public void OnProductRestoreComplete(ArrayList productPackages) {
        Debug.Log(">>>>>> OnProductRestoreComplete ++++++++++++");
        Log("green", MethodInfo.GetCurrentMethod(), productPackages);
	}
	public void OnProductRestoreFail(VirtualStoreException e) {
        Debug.Log(">>>>>> OnProductRestoreFail ++++++++++++");
        Log("green", MethodInfo.GetCurrentMethod(), e);
	}
	
	/// <summary>
	/// The Facebook session, dialog and API callbacks below only log their arguments.
	/// </summary>
	public void OnFacebookLogin() {
        Log("red", MethodInfo.GetCurrentMethod());
    }
    public void OnFacebookLogout() {
        Log("red", MethodInfo.GetCurrentMethod());
    }
    public void OnFacebookCancelLogin() {
        Log("red", MethodInfo.GetCurrentMethod());
    }
    public void OnFacebookSessionFail(System.Exception e) {
        Log("red", MethodInfo.GetCurrentMethod(), e);
    }
    public void OnFacebookDialogDialogResponse(Hashtable value, Hashtable cargo) {
        Log("red", MethodInfo.GetCurrentMethod(), value, cargo);
    }
    public void OnFacebookDialogFail(System.Exception e, Hashtable cargo) {
        Log("red", MethodInfo.GetCurrentMethod(), cargo);
    }
    public void OnFacebookDialogCancel(Hashtable cargo) {
        Log("red", MethodInfo.GetCurrentMethod(), cargo);
    }
    public void OnFacebookApiResponse(Hashtable graphObject, Hashtable cargo) {
        Log("red", MethodInfo.GetCurrentMethod(), graphObject, cargo);
    }
    public void OnFacebookApiFail(FacebookApiException e, Hashtable cargo) {
        Log("red", MethodInfo.GetCurrentMethod(), e, cargo);
    }


    /// <summary>
    /// The takeover callbacks below only log the event and any exception.
    /// </summary>
    public void OnTakeoverRequestStart(TakeoverEvent takeoverEvent) {
		Log("red", MethodInfo.GetCurrentMethod(), takeoverEvent);
	}
	public void OnTakeoverLoaded(TakeoverEvent takeoverEvent) {
		Log("red", MethodInfo.GetCurrentMethod(), takeoverEvent);
	}
	public void OnTakeoverDismiss(TakeoverEvent takeoverEvent) {
		Log("red", MethodInfo.GetCurrentMethod(), takeoverEvent);
	}
	public void OnTakeoverFail(TakeoverEvent takeoverEvent, MunerisException munerisException) {
		Log("red", MethodInfo.GetCurrentMethod(), takeoverEvent, munerisException);
	}
	public void OnTakeoveRequestEnd(TakeoverEvent takeoverEvent) {
		Log("red", MethodInfo.GetCurrentMethod(), takeoverEvent);
	}
	
	/// <summary>
	/// Writes two debug lines per callback. The method name comes from MethodInfo.GetCurrentMethod
	/// in the caller, so it is the handler's own name.
	/// </summary>
	private void Log(string color, MethodBase method, params object[] parameters) {
        // string.Format receives the parameters array as one argument, so {2} prints the array's
        // type name, not its contents; the color appears only in this line.
        UnityEngine.Debug.Log(string.Format ("color {0} method {1} params{2}", color, method.Name, parameters));
        // Each parameter becomes "paramType:<type> value:<ToString>", and a null becomes "null";
        // Log("white", m, "abc", null) yields "paramType:String value:abc" and then "null".
        var output = from p in parameters
                     select p == null ? "null" : string.Format("paramType:{0} value:{1}", 
						p.GetType().Name, p.ToString());
        // The formatted parameters are joined one per line into a single framed block headed
        // "[M3Callback]".
        UnityEngine.Debug.Log(string.Format("*************\n" +
            " [M3Callback] \n" +
            " method:{0} \n" +
            " parameters:{1} \n" +
            "*************", method.Name, string.Join("\n",output.ToArray())));
     }
}
