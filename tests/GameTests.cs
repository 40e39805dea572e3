/*
 * Drives the stubbed player frame by frame and checks the game through object states, saved prefs
 * and the lines it prints. The constructor resets objects, coroutines, the quit flag and prefs,
 * clears Program.game and captures console output in a writer of its own, so each test starts
 * empty and Count sees only its own lines. Most tests build Main with StartMain, whose single
 * frame runs Awake and Start. They then call GameController's button methods directly and play
 * more frames so coroutines can advance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

public class GameTests {
	StringWriter output = new StringWriter();

	public GameTests() {
		Player.Reset();
		Program.game = null;
		Console.SetOut(output);
	}

	/// <summary>
	/// Runs seconds times 60 frames; unlike Program's Play it leaves Input.released alone, so a
	/// back key stays released until Back clears it.
	/// </summary>
	static void Play(float seconds) {
		for (int i = 0; i < seconds * 60; i++) {
			Player.Frame();
		}
	}

	static GameController StartMain() {
		Program.BuildMain();
		Player.Frame();
		return Program.game;
	}

	static bool Locked(GameObject button) { return button.transform.GetChild(0).gameObject.activeSelf; }

	/// <summary>
	/// Split gives one more piece than there are matches: the output "ad x ad" split on "ad" is
	/// three pieces, so the count is 2.
	/// </summary>
	int Count(string line) { return output.ToString().Split(line).Length - 1; }

	/// <summary>
	/// Holds escape as released for the given number of frames, then clears it and runs one more
	/// frame.
	/// </summary>
	static void Back(int frames) {
		Input.released.Add(KeyCode.Escape);
		Play(frames / 60f);
		Input.released.Clear();
		Player.Frame();
	}

	[Fact]
	public void LoadingCopiesProgressToTheBarThenLoadsMain() {
		Image bar = Program.BuildLoading().loadingBar;
		List<float> fills = new List<float>();
		while (Program.game == null) {
			Player.Frame();
			fills.Add(bar.fillAmount);
		}
		// Player.Frame calls Update before it adds 0.25 to the load, so each fill lags one frame
		// behind: the fourth frame reads 0.75, then the load reaches 1 and builds Main.
		Assert.Equal(new[] { 0f, 0.25f, 0.5f, 0.75f }, fills);
		// The bar's object was not kept, so the scene change removed it from GameObject.all.
		Assert.DoesNotContain(bar.gameObject, GameObject.all);
	}

	[Fact]
	public void MainStartShowsTheStartScreenAndHidesSavedLocks() {
		// Saved before the scene is built, so Start already sees the blood unlock.
		PlayerPrefs.SetInt("blood", 1);
		GameController game = StartMain();
		Assert.True(game.startScreen.activeSelf);
		Assert.False(game.chooseScreen.activeSelf || game.liquidScreen.activeSelf || game.unlockScreen.activeSelf);
		Assert.True(Locked(game.milkbtn));
		Assert.False(Locked(game.bloodbtn));
	}

	[Fact]
	public void StartUpAdPollsUntilReadyShowsOnceAndSavesItsTime() {
		StartMain();
		// No ad within 1.5 seconds, one by 2.7 seconds, and still only one after five more.
		Play(1.5f);
		Assert.Equal(0, Count("Wazzapps ad"));
		Play(1.2f);
		Assert.Equal(1, Count("Wazzapps ad"));
		Assert.Contains("wazzad_showtime=", File.ReadAllText(PlayerPrefs.path));
		Play(5);
		Assert.Equal(1, Count("Wazzapps ad"));
	}

	[Fact]
	public void StartButtonCancelsTheStartUpAdAndShowsInterstitialsOnEvenCalls() {
		GameController game = StartMain();
		game.StartBtn();
		Assert.True(game.chooseScreen.activeSelf);
		Assert.False(game.startScreen.activeSelf);
		game.ChooseLiquid(1);
		game.ChooseLiquid(0);
		Play(3);
		Assert.Equal(2, Count("AdMob interstitial"));
		Assert.Equal(0, Count("Wazzapps ad"));
	}

	[Fact]
	public void ChooseLiquidShowsThatLiquidAndDropOrLiquidZeroOutOfRange() {
		GameController game = StartMain();
		game.ChooseLiquid(3);
		Assert.True(game.liquidScreen.activeSelf && game.liquidObject[3].activeSelf && game.drops[3].activeSelf);
		Assert.False(game.liquidObject[0].activeSelf || game.drops[0].activeSelf || game.startScreen.activeSelf);
		game.ChooseLiquid(9);
		Assert.True(game.liquidObject[0].activeSelf && game.drops[0].activeSelf);
		Assert.False(game.liquidObject[3].activeSelf);
	}

	[Fact]
	public void TiltEasesTheLiquidTowardTheAcceleration() {
		GameController game = StartMain();
		game.ChooseLiquid(1);
		Input.acceleration.x = 0.5f;
		Play(2 / 60f);
		Assert.Equal(5.8, game.liquidObject[1].transform.eulerAngles.z, 3);
	}

	[Fact]
	public void BackKeyGoesToStartThroughAReadyWazzappsAdAndQuitsFromStart() {
		GameController game = StartMain();
		game.StartBtn();
		Back(2);
		Assert.True(game.startScreen.activeSelf);
		Assert.False(Application.hasQuit);
		// Two seconds give the Wazzapps ad time to become ready, so the next back goes through it.
		Play(2);
		game.ChooseLiquid(1);
		Back(1);
		Assert.Equal(1, Count("Wazzapps ad"));
		Assert.True(game.startScreen.activeSelf);
		Assert.False(game.liquidScreen.activeSelf || Application.hasQuit);
		Back(1);
		Assert.True(Application.hasQuit);
	}

	[Fact]
	public void VideoUnlocksOnlyWhenWatchedToTheEndAndLastsToTheNextStart() {
		GameController game = StartMain();
		game.ChooseLiquid(2);
		Assert.True(game.unlockScreen.activeSelf);
		Assert.False(game.liquidScreen.activeSelf);
		game.CloseAd();
		Assert.False(game.unlockScreen.activeSelf);
		Advertisement.result = ShowResult.Skipped;
		game.ShowAd();
		Assert.True(Locked(game.milkbtn));
		Advertisement.result = ShowResult.Finished;
		game.ShowAd();
		Assert.False(Locked(game.milkbtn) || game.unlockScreen.activeSelf);
		// Emptying GameObject.all without resetting prefs leaves only the saved unlock to carry
		// over into the rebuilt scene.
		GameObject.all.Clear();
		game = StartMain();
		Assert.False(Locked(game.milkbtn));
	}

	[Fact]
	public void MoreGamesOpensTheMarketAndCancelsTheStartUpAd() {
		StartMain().MoreBtn();
		Play(3);
		Assert.Contains("open market://search?q=pub:CyteTix", output.ToString());
		Assert.Equal(0, Count("Wazzapps ad"));
	}

	[Fact]
	public void AdmobShowsAtOnceOrAfterHalfASecondReloadsAndWhenDisabledRequestsNothing() {
		AdmobAdvertisments admob = new GameObject("ads").AddComponent<AdmobAdvertisments>();
		AdmobAdvertisments disabled = new GameObject("off").AddComponent<AdmobAdvertisments>();
		disabled.isEnabled = false;
		// Before any frame the behaviour has not started, so this Show prints nothing.
		admob.Show(0);
		Assert.Equal("", output.ToString());
		Player.Frame();
		Assert.Equal(1, Count("AdMob banner"));
		admob.Show(0);
		disabled.Show(0);
		Assert.Equal(1, Count("AdMob interstitial"));
		Assert.True(admob.IsLoaded() && disabled.IsLoaded());
		// With 1 the interstitial waits: none after 0.45 seconds (27 frames), and one by 0.55
		// seconds (33 frames).
		admob.Show(1);
		Play(0.45f);
		Assert.Equal(1, Count("AdMob interstitial"));
		Play(0.1f);
		Assert.Equal(2, Count("AdMob interstitial"));
	}

	[Fact]
	public void UnityAdsInitialisesOnceAndWhenDisabledRewardsAtOnce() {
		GameController game = StartMain();
		UnityAdvertisments unityAds = game.GetComponent<UnityAdvertisments>();
		Assert.True(unityAds.isReady());
		unityAds.SetEnabledAd(false);
		game.ChooseLiquid(4);
		game.ShowAd();
		Assert.Equal(0, Count("Unity Ads video"));
		Assert.False(Locked(game.bloodbtn));
		unityAds.SetEnabledAd(true);
		Assert.Equal(1, Count("Unity Ads initialised"));
	}

	[Fact]
	public void LocalizatorGivesRussianOnARussianSystemElseEnglishOrTheKey() {
		Application.systemLanguage = SystemLanguage.Russian;
		Assert.Equal("ОК", Localizator.s("ok"));
		Application.systemLanguage = SystemLanguage.English;
		Assert.Equal("Close", Localizator.s("close"));
		Assert.Equal("unknown", Localizator.s("unknown"));
	}

	[Fact]
	public void FontFitterSetsTheSizeToTheHeightRetryingWhileItIsZero() {
		GameObject label = new GameObject("label");
		Text text = label.AddComponent<Text>();
		label.AddComponent<FontFitter>();
		Player.Frame();
		// A zero height leaves fontSize at 0; the next frame after the height becomes 30 sets it
		// to 30.
		Assert.Equal(0, text.fontSize);
		label.GetComponent<RectTransform>().rect.height = 30;
		Player.Frame();
		Assert.Equal(30, text.fontSize);
	}
}
