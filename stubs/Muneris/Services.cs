// Stand-in for the Muneris SDK services (analytics events, virtual store, takeovers, banner ads, push, Facebook, crash
// report, version check, app state): events are logged, no ad or offer is ever available, and every purchase answers
// failed unless a test sets VirtualStore.TestPurchasesSucceed.
using System.Collections;
using System.Linq;
using UnityEngine;

namespace Muneris.AppEvent {
	public interface IAppEventCallback : IMunerisCallback { }

	public static class AppEvents {
		public static void report(string eventName) { report(eventName, null); }

		public static void report(string eventName, Hashtable args) {
			string values = args == null ? "" : string.Join(", ", args.Keys.Cast<object>().Select(k => k + "=" + args[k]).OrderBy(s => s));
			Debug.Log("[Muneris] AppEvent " + eventName + " {" + values + "}");
		}
	}
}

namespace Muneris.VirtualStore {
	public interface IProductPurchaseStatusCallback : IMunerisCallback {
		void OnProductPurchaseComplete(ProductPackage productPackage);
		void OnProductPurchaseFail(ProductPackage productPackage, VirtualStoreException e);
	}

	public interface IProductMessageCallback : IMunerisCallback { }

	public class Product {
		public string Id { get; set; }
	}

	public class ProductMessage : Message {
		public string Source { get; set; }
		public int Quantity { get; set; }
		public Product Product { get; set; }
		public string GetText() { return Text; }
	}

	public class ProductPackage {
		public string Name { get; set; }
		public string ObjectId { get; set; }
		public string PackageId { get; set; }
	}

	public class VirtualStoreException : MunerisException {
		public VirtualStoreException(string message) : base(message) { }
	}

	public static class VirtualStore {
		// set only by a test: the store then answers that purchases are paid, until Engine.Reset
		public static bool TestPurchasesSucceed {
			get { return global::Muneris.MunerisHost.Current.purchasesSucceed; }
			set { global::Muneris.MunerisHost.Current.purchasesSucceed = value; }
		}

		public static void Purchase(string packageId) {
			Debug.Log("[Muneris] VirtualStore.Purchase " + packageId);
			ProductPackage package = new ProductPackage { Name = packageId, ObjectId = packageId, PackageId = packageId };
			if (TestPurchasesSucceed)
				global::Muneris.Muneris.Answer<IProductPurchaseStatusCallback>(c => c.OnProductPurchaseComplete(package));
			else
				global::Muneris.Muneris.Answer<IProductPurchaseStatusCallback>(c => c.OnProductPurchaseFail(package, new VirtualStoreException("No store is available: " + packageId + " was not paid")));
		}
	}
}

namespace Muneris.Takeover {
	public class TakeoverEvent { }

	public interface ITakeoverCallback : IMunerisCallback { }

	public static class Takeovers {
		public static bool ShowBuiltinUI { get; set; }

		// no takeover (ad or offer) is ever loaded for any zone
		public static bool HasTakeover(string zone) {
			Debug.Log("[Muneris] no takeover for " + zone);
			return false;
		}
	}
}

namespace Muneris.BannerAd {
	public enum BannerPosition { BOTTOM }
	public enum BannerSize { IPHONE }
	public class BannerAdEvent { }

	public class BannerAdResponse {
		/// <summary>
		/// The body is empty in this stub because no banner is ever shown, while the SDK's response
		/// hides the banner it displayed.
		/// </summary>
		public void Hide() { }
	}

	public interface IBannerAdCallback : IMunerisCallback { }

	// no banner ever loads
	public static class BannerAds {
		public static void SetDefaultBannerAd(BannerPosition position, BannerSize size, bool autoRefresh) {
			RegisterBannerAd("default", position, size, autoRefresh);
		}

		public static void RegisterBannerAd(string zone, BannerPosition position, BannerSize size, bool autoRefresh) {
			Debug.Log("[Muneris] banner zone " + zone + " at " + position);
		}
	}
}

namespace Muneris.PushNotification {
	public class PushMessage : Message { }

	public class PushRegistrationException : MunerisException {
		public PushRegistrationException(string message) : base(message) { }
	}

	public interface IPushMessageCallback : IMunerisCallback { }

	public interface IPushNotificationCallback : IMunerisCallback { }
}

namespace Muneris.Facebook {
	public class FacebookApiException : MunerisException {
		public FacebookApiException(string message) : base(message) { }
	}

	public interface IFacebookSessionCallback : IMunerisCallback { }

	public interface IFacebookDialogCallback : IMunerisCallback { }

	public interface IFacebookApiCallback : IMunerisCallback { }
}

namespace Muneris.CrashReport {
	public interface ICrashReportCallback : IMunerisCallback { }
}

namespace Muneris.AppVersionCheck {
	public class NewAppVersion { }
	public interface IAppVersionCheckCallback : IMunerisCallback { }
}

namespace Muneris.AppState {
	public class AppStateException : MunerisException {
		public AppStateException(string message) : base(message) { }
	}

	// a conflict between the local app state and its backup: the game keeps one of them
	public class AppStateConflict {
		public void Replace() { }
		public void Restore() { }
	}

	public interface IAppStateCallback : IMunerisCallback { }
}
