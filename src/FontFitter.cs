/*
 * Sets the sibling Text's font size to the RectTransform's height in whole units, retrying each
 * frame until layout yields a nonzero height.
 */
using UnityEngine;
using UnityEngine.UI;

public class FontFitter : MonoBehaviour {
	private int height;
	public void Awake () {
		SetSize();
	}

	private void Update () {
		if(height == 0){
			height = (int)GetComponent<RectTransform>().rect.height;
			if(height > 0){
				GetComponent<Text>().fontSize = height;
			}
		}
		
	}
	public void SetSize () {
		height = (int)GetComponent<RectTransform>().rect.height;
		if(height > 0){
			GetComponent<Text>().fontSize = height;
		}

	}
}
