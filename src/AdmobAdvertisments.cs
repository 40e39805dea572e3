/*
 * Requests a bottom smart banner and an interstitial from Google Mobile Ads once at start, and
 * keeps the object alive across scene loads. The interstitial request is stored so that
 * HandleAdClosed can reload the same ad after each close, leaving one ready for the next Show
 * call. The isEnabled flag gates every request and show.
 */
using UnityEngine;
using System.Collections;
using GoogleMobileAds.Api;

public class AdmobAdvertisments : MonoBehaviour {

	public string bannerId;
	public string interId;
	
	InterstitialAd interstitial;
	AdRequest requestInterstitial;

	public bool isEnabled = true;

	void Start() {
		// Survives scene loads, so the loaded ads and the close handler persist with this one
		// instance.
		DontDestroyOnLoad(gameObject);
		RequestBanner();
		RequestInterstitial();
	}

	void Update() {}

	void RequestBanner() {
		if(isEnabled) {
			BannerView bannerView = new BannerView(bannerId, AdSize.SmartBanner, AdPosition.Bottom);
			AdRequest request = new AdRequest.Builder().AddTestDevice(AdRequest.TestDeviceSimulator).AddTestDevice("YOUR_TEST_DEVICE_ID").Build();
			bannerView.LoadAd(request);
		}
	}
	void RequestInterstitial() {
		if(isEnabled) {
			interstitial = new InterstitialAd(interId);
			requestInterstitial = new AdRequest.Builder().AddTestDevice(AdRequest.TestDeviceSimulator).AddTestDevice("YOUR_TEST_DEVICE_ID").Build();
			interstitial.LoadAd(requestInterstitial);
			// Subscribed once here, so each close reloads the stored request and the next Show
			// finds a loaded ad.
			interstitial.OnAdClosed += HandleAdClosed;
		}
	}

	public void HandleAdClosed (object sender, System.EventArgs args){
		if(isEnabled) {
			interstitial.LoadAd(requestInterstitial);
		}
	}

	/// <summary>
	/// Any positive time defers the show by a fixed half second; zero or negative shows at once.
	/// Either way, an ad is shown only if one has finished loading.
	/// </summary>
	public void Show(float time){
		if (!isEnabled) {
			HandleAdClosed(null, null);
			return;
		}
		if(time > 0){
			StartCoroutine(WaitAndShowAd(0.5f));
		}else{
			if (interstitial != null && interstitial.IsLoaded()){
				interstitial.Show();
			}
		}
	}

	IEnumerator WaitAndShowAd(float waitTime){
		yield return new WaitForSeconds(waitTime);
		
		if (interstitial != null && interstitial.IsLoaded()){
			interstitial.Show();
		}
	}

	/// <summary>
	/// Reports true when disabled, so a caller gating on readiness proceeds.
	/// </summary>
	public bool IsLoaded(){
		if(!isEnabled) {
			return true;
		}
		if(interstitial != null && interstitial.IsLoaded()){
			return true;
		}
		return false;
	}
}
