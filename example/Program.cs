// Plays the Unity player's part: builds the Loading and Main scenes, runs frames, turns typed
// lines into taps, the back key and tilt, and prints what the screen shows.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program {
	public static GameController game;

	/// <summary>
	/// Creates an object under parent, or at the root when parent is null; given a key, it also
	/// adds a Text holding the localized string, a rect height of 40 and a FontFitter, so every
	/// label has a nonzero height to be sized from.
	/// </summary>
	static GameObject Make(string name, GameObject parent = null, string key = null) {
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent?.transform);
		if (key != null) {
			go.AddComponent<Text>().text = Localizator.s(key);
			go.GetComponent<RectTransform>().rect.height = 40;
			go.AddComponent<FontFitter>();
		}
		return go;
	}

	/// <summary>
	/// Five children named name0 to name4, so the index of a button, liquid or drop matches the
	/// number given to ChooseLiquid.
	/// </summary>
	static GameObject[] Row(string name, GameObject parent) {
		return Enumerable.Range(0, 5).Select(i => Make(name + i, parent)).ToArray();
	}

	public static SceneLoading BuildLoading() {
		// This must be registered before the first frame, because a finished load calls
		// builders[scene], and a missing entry would throw KeyNotFoundException.
		SceneManager.builders["Main"] = BuildMain;
		SceneLoading loading = Make("Loading").AddComponent<SceneLoading>();
		loading.loadingBar = Make("bar", loading.gameObject).AddComponent<Image>();
		return loading;
	}

	public static void BuildMain() {
		GameObject controller = Make("GameController");
		AdmobAdvertisments admob = controller.AddComponent<AdmobAdvertisments>();
		admob.bannerId = "test-banner";
		admob.interId = "test-interstitial";
		controller.AddComponent<UnityAdvertisments>().GameId = "test-game";
		game = controller.AddComponent<GameController>();
		game.wazzapsAds = Make("WazzappsAds").AddComponent<Wazzapps.WazzappsAds>();
		game.startScreen = Make("start");
		Make("StartBtn", game.startScreen);
		Make("MoreBtn", game.startScreen);
		game.chooseScreen = Make("choose");
		Make("title", game.chooseScreen, "choose");
		GameObject[] buttons = Row("button", game.chooseScreen);
		game.milkbtn = buttons[2];
		game.bloodbtn = buttons[4];
		// Each lock is the first child of its button, and the tests read that child to tell locked
		// from unlocked.
		Make("lock", game.milkbtn);
		Make("lock", game.bloodbtn);
		game.liquidScreen = Make("liquid");
		game.liquidObject = Row("liquid", game.liquidScreen);
		game.drops = Row("drop", game.liquidScreen);
		game.unlockScreen = Make("unlock");
		Make("watch", game.unlockScreen, "watch");
		Make("ok", game.unlockScreen, "ok");
		Make("close", game.unlockScreen, "close");
	}

	/// <summary>
	/// An inactive object gives an empty string and so hides its whole subtree; an active start
	/// screen with both buttons prints ", start, StartBtn, MoreBtn".
	/// </summary>
	static string Shown(Transform t) {
		Text text = t.GetComponent<Text>();
		return !t.gameObject.activeSelf ? "" : ", " + t.gameObject.name + (text == null ? "" : " \"" + text.text + "\" size " + text.fontSize)
			+ (t.eulerAngles.z == 0 ? "" : " z " + t.eulerAngles.z.ToString("0.0")) + string.Concat(t.children.Select(Shown));
	}

	static void Play(float seconds) {
		// Runs one frame per sixtieth of a second, so 0.5 runs 30 frames, and it stops early after
		// a quit; clearing released after every frame makes a back key last one frame only.
		for (int i = 0; i < seconds * 60 && !Application.hasQuit; i++) {
			Player.Frame();
			Input.released.Clear();
		}
		GameObject[] screens = { game.startScreen, game.chooseScreen, game.liquidScreen, game.unlockScreen };
		Console.WriteLine("screen:" + string.Concat(screens.Select(s => Shown(s.transform))).TrimStart(','));
	}

	public static void Main() {
		// The invariant culture makes float.Parse read, and ToString("0.0") write, a dot as the
		// decimal separator.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Image bar = BuildLoading().loadingBar;
		while (game == null) {
			Player.Frame();
			Console.WriteLine("loading " + bar.fillAmount);
		}
		Play(1 / 60f);
		string line;
		while (!Application.hasQuit && (line = Console.ReadLine()) != null) {
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) {
				continue;
			}
			float number = words.Length > 1 ? float.Parse(words[1]) : 0;
			MethodInfo method = typeof(GameController).GetMethod(words[0], BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
			if (words[0] == "back") {
				Input.released.Add(KeyCode.Escape);
			} else if (words[0] == "tilt") {
				Input.acceleration.x = number;
			} else if (method != null) {
				// Every parameter gets the same number converted to its type; converting to an int
				// rounds, so 2.7 becomes 3.
				method.Invoke(game, method.GetParameters().Select(p => Convert.ChangeType(number, p.ParameterType)).ToArray());
			} else if (words[0] != "wait") {
				Console.WriteLine("unknown: " + words[0]);
				// Skips Play, so an unknown word prints no screen.
				continue;
			}
			// A wait plays its number of seconds and any other command plays one second, then the
			// screen is printed.
			Play(words[0] == "wait" ? number : 1);
		}
	}
}
