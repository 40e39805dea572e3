/*
 * Initializes Unity Ads the first time it is enabled and plays rewarded videos from the
 * rewardedVideoZone placement. After a finished view, it tells GameController to unlock the
 * liquid. When disabled, readiness reports true and playback grants the reward at once.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class UnityAdvertisments : MonoBehaviour {

	bool isInited;

	public string GameId;
	public bool isEnabled = true;

	void Start () {
		SetEnabledAd(true);
	}

	/// <summary>
	/// Only the first enabling call initializes; later calls just set the flag.
	/// </summary>
	public void SetEnabledAd (bool e) {
		if(!isInited && e){
			isInited = true;
			isEnabled = e;
			reInit ();
		}
		isEnabled = e;
	}

	public void reInit () {
		if (isEnabled) {
			if (Advertisement.isSupported) {
				Advertisement.Initialize (GameId, false);
				Advertisement.debugLevel = Advertisement.DebugLevel.Info;
			} else {
				Debug.Log ("Platform not supported");
			}
		}
	}

	public bool isReady () {
		if (!isEnabled) {
			return true;
		}
		return Advertisement.IsReady ("rewardedVideoZone");
	}

	public void PlayVideoAd () {
		if (isEnabled) {
			// If no video is ready, nothing plays and no reward is given.
			if (Advertisement.IsReady("rewardedVideoZone")) {
				Advertisement.Show("rewardedVideoZone", new ShowOptions {
					resultCallback = result => {
						Debug.Log("video ad = " + result.ToString());
						if(result == ShowResult.Finished){
							Callback ();
						}
					}
				});
			}
		} else {
			Callback ();
		}
	}
	void Callback () {
		GetComponent<GameController> ().AfterVideoAd ();
	}
}
