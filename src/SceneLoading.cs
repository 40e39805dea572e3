/*
 * Loads the Main scene asynchronously at startup and fills the bar with the load progress each
 * frame until the operation completes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SceneLoading : MonoBehaviour {
	public Image loadingBar;

	IEnumerator Start() {
		yield return LoadLevelWithProgress("Main");
	}

	IEnumerator LoadLevelWithProgress(string level) {
		AsyncOperation async = SceneManager.LoadSceneAsync(level);
		while (!async.isDone) {
			loadingBar.fillAmount = async.progress;
			yield return null;
		}
	}
}
