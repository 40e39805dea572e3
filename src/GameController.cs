/*
 * Drives a three-screen tilt toy: state 0 is the start screen, 1 is the liquid chooser, and 2 is
 * the liquid view, whose selected object rotates with device tilt. Escape quits from state 0; in
 * the other states it returns home, going through an ad when one is ready, and the ad's close
 * event brings the start screen back. Two liquids stay locked until a rewarded video finishes, and
 * each unlock is stored in PlayerPrefs. An interstitial is shown on every second call to showAd.
 */
using UnityEngine;
using System.Collections;

public class GameController : MonoBehaviour {
	public Wazzapps.WazzappsAds wazzapsAds;
	public GameObject startScreen;
	public GameObject chooseScreen;
	public GameObject liquidScreen;

	public GameObject[] liquidObject;
	public GameObject[] drops;
	Transform liquidObjectRect;

	/// <summary>
	/// Euler angles applied to the active liquid; only z changes, smoothed toward the tilt angle in
	/// Update.
	/// </summary>
	Vector3 rotation;

	public GameObject milkbtn;
	public GameObject bloodbtn;

	float x1;

	/// <summary>
	/// Index picked in ChooseLiquid; AfterVideoAd reads it to know which liquid to unlock.
	/// </summary>
	int liquid;

	/// <summary>
	/// 0 means start, 1 means choose and 2 means liquid; Update uses it to route back presses and
	/// tilt.
	/// </summary>
	int state;

	public GameObject unlockScreen;

	/// <summary>
	/// Counts showAd calls; even counts (0, 2, 4…) show an interstitial, so the first call shows
	/// one.
	/// </summary>
	int countGames;
	public IEnumerator WazzStartAdCor;


	void Start () {
		rotation = new Vector3(0,0,0);
		// The first child of each button marks it as locked and is hidden when that liquid was
		// unlocked earlier.
		if(PlayerPrefs.GetInt("milk", 0) == 1){
			milkbtn.transform.GetChild(0).gameObject.SetActive(false);
		}
		if(PlayerPrefs.GetInt("blood", 0) == 1){
			bloodbtn.transform.GetChild(0).gameObject.SetActive(false);
		}
		unlockScreen.SetActive(false);
		continueBack();

		Wazzapps.WazzappsAds.AdClosed += WazzappsAds_AdClosed;
		
		
		// Stored so that StartBtn and MoreBtn can stop the pending startup ad.
		WazzStartAdCor = WazzStartAd(1);
		StartCoroutine(WazzStartAdCor);
	}

	void WazzappsAds_AdClosed(){
		continueBack();
	}


	public void continueBack () {
		startScreen.SetActive(true);
		chooseScreen.SetActive(false);
		liquidScreen.SetActive(false);
		state = 0;
	}

	public void showAd(){
		if(countGames % 2 == 0) {
			GetComponent<AdmobAdvertisments>().Show(0);
			Debug.Log("showAd");
		}
		countGames++;
	}
	/// <summary>
	/// Waits, then shows the ad if it is ready and records the show time as a binary DateTime
	/// string. Otherwise it re-arms itself every half second, replacing the stored handle so later
	/// stops reach the newest coroutine.
	/// </summary>
	public IEnumerator WazzStartAd(float time){
		yield return new WaitForSeconds(time);
		if (wazzapsAds.isAdReady) {
			Wazzapps.WazzappsAds.ShowAd();
			System.DateTime currentDate = System.DateTime.Now;
			PlayerPrefs.SetString("wazzad_showtime", currentDate.ToBinary().ToString());
			if(WazzStartAdCor != null){
				StopCoroutine(WazzStartAdCor);
			}
		}else{
			WazzStartAdCor = WazzStartAd(0.5f);
			StartCoroutine(WazzStartAdCor);
		}
	}

	bool backPressed;
	bool backFlag;

	void Update () {
		// backPressed is true only for the frame of an Escape release.
		backPressed = false;
		if(Input.GetKeyUp(KeyCode.Escape)){
			if(backFlag == false){
				backFlag = true;
				backPressed = true;

				if(state == 0){
					Application.Quit();
				}
			}
		}else{
			backFlag = false;
		}

		if(Input.GetKey(KeyCode.LeftArrow)){
			x1 -= 0.1f;
		}
		if(Input.GetKey(KeyCode.RightArrow)){
			x1 += 0.1f;
		}
		if(state == 2){
			// Moves the angle 1/15 of the way toward the target each frame: acceleration x of 0.5
			// maps to 45 degrees, so from 0 the first step is 3 degrees.
			rotation.z += (ToDeg(Input.acceleration.x)  - rotation.z) / 15f;
			liquidObjectRect.eulerAngles = rotation;
			if(backPressed){
				GoStartScreen();
			}
		}else if (state == 1){
			if(backPressed){
				GoStartScreen();
			}
		}
	}

	public void StartBtn () {
		if(WazzStartAdCor != null){
			StopCoroutine(WazzStartAdCor);
		}
		startScreen.SetActive(false);
		chooseScreen.SetActive(true);
		liquidScreen.SetActive(false);
		showAd();
		state = 1;
	}

	public void MoreBtn () {
		if(WazzStartAdCor != null){
			StopCoroutine(WazzStartAdCor);
		}
		Application.OpenURL("market://search?q=pub:CyteTix");
	}
	
	public void GoStartScreen () {
		// When the ad shows, the start screen returns through the AdClosed handler rather than
		// here.
		if (wazzapsAds.isAdReady) {
			Wazzapps.WazzappsAds.ShowAd();
		}else{
			showAd();
			continueBack ();
		}
	}

	public void CloseAd(){
		unlockScreen.SetActive(false);
	}
	public void ShowAd(){
		GetComponent<UnityAdvertisments>().PlayVideoAd();
		unlockScreen.SetActive(false);
	}
	/// <summary>
	/// Called by UnityAdvertisments after a finished video; indices 2 and 4 are the lockable ones.
	/// </summary>
	public void AfterVideoAd(){
		if(liquid == 2){
			PlayerPrefs.SetInt("milk", 1);
			milkbtn.transform.GetChild(0).gameObject.SetActive(false);
		}
		if(liquid == 4){
			PlayerPrefs.SetInt("blood", 1);
			bloodbtn.transform.GetChild(0).gameObject.SetActive(false);
		}
	}

	public void ChooseLiquid (int liquid) {
		this.liquid = liquid;
		// Out-of-range indices fall back to liquid 0 for display, while the field keeps the raw
		// value.
		if ( liquid < 0 || liquid >= liquidObject.Length) {
			liquid = 0;
		}
		// A locked choice opens the unlock prompt and leaves the screens unchanged.
		if(liquid == 2 && PlayerPrefs.GetInt("milk", 0) == 0){
			unlockScreen.SetActive(true);
			return;
		}
		if(liquid == 4 && PlayerPrefs.GetInt("blood", 0) == 0){
			unlockScreen.SetActive(true);
			return;
		}
		liquidObjectRect = liquidObject[liquid].GetComponent<Transform>();
		// Only the chosen index is active in each array; if drops is shorter than that index, all
		// drops are off.
		for (var i =0; i<liquidObject.Length; i++){
			if(i == liquid){
				liquidObject[i].SetActive(true);
			}else{
				liquidObject[i].SetActive(false);
			}
		}
		for (var i =0; i<drops.Length; i++){
			if(i == liquid){
				drops[i].SetActive(true);
			}else{
				drops[i].SetActive(false);
			}
		}
		startScreen.SetActive(false);
		chooseScreen.SetActive(false);
		liquidScreen.SetActive(true);
		state = 2;
		showAd();
	}

	/// <summary>
	/// Scales linearly, so an acceleration of 1 becomes 90 degrees.
	/// </summary>
	private float ToDeg(float val){
		return val * 90.0F;
	}
}
