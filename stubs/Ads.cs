// Stand-ins for the three ad services: Google Mobile Ads, Unity Ads and Wazzapps. No network: ads
// are ready at once (Wazzapps after 2 s), a shown ad prints a line and the viewer closes it at once.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api {
	public class AdRequest {
		public const string TestDeviceSimulator = "SIMULATOR";
		public class Builder {
			/// <summary>
			/// Drops the device id, which the Google Mobile Ads builder adds to the request.
			/// </summary>
			public Builder AddTestDevice(string deviceId) { return this; }
			public AdRequest Build() { return new AdRequest(); }
		}
	}
	public class AdSize { public static AdSize SmartBanner = new AdSize(); }
	public enum AdPosition { Bottom }

	public class BannerView {
		string adUnitId;
		public BannerView(string adUnitId, AdSize size, AdPosition position) { this.adUnitId = adUnitId; }
		public void LoadAd(AdRequest request) { Console.WriteLine("AdMob banner " + adUnitId); }
	}

	public class InterstitialAd {
		string adUnitId;
		bool loaded;
		public event EventHandler OnAdClosed;
		public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }
		public void LoadAd(AdRequest request) { loaded = true; }
		public bool IsLoaded() { return loaded; }
		public void Show() {
			Console.WriteLine("AdMob interstitial " + adUnitId);
			loaded = false;
			OnAdClosed?.Invoke(this, EventArgs.Empty);
		}
	}
}

namespace UnityEngine.Advertisements {
	public enum ShowResult { Failed, Skipped, Finished }
	public class ShowOptions { public Action<ShowResult> resultCallback; }

	public static class Advertisement {
		public enum DebugLevel { Info }
		public static bool isSupported = true;
		public static DebugLevel debugLevel;
		static bool isInitialized;
		// Watched to the end unless a test sets another.
		public static ShowResult result = ShowResult.Finished;
		public static void Initialize(string gameId, bool testMode) { isInitialized = true; Console.WriteLine("Unity Ads initialised " + gameId); }
		/// <summary>
		/// Ignores the placement: every placement is ready once Initialize has run, while Unity Ads
		/// reports each placement ready only after its ad loads.
		/// </summary>
		public static bool IsReady(string placementId) { return isInitialized; }
		public static void Show(string placementId, ShowOptions options) {
			Console.WriteLine("Unity Ads video " + placementId);
			options.resultCallback(result);
		}
	}
}

namespace Wazzapps {
	public class WazzappsAds : MonoBehaviour {
		public static event Action AdClosed;
		static float readyTime = float.MaxValue;
		public bool isAdReady { get { return Player.time >= readyTime; } }
		void Start() { readyTime = Player.time + 2; }
		public static void ShowAd() {
			Console.WriteLine("Wazzapps ad");
			readyTime = Player.time + 2;
			AdClosed?.Invoke();
		}
	}
}
