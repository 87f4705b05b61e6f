/*
 * Opens flickrURL on click: with sound on it plays the menu sound and opens the URL after the
 * clip's length, otherwise opens it immediately; an empty URL does nothing.
 */
using UnityEngine;
using System.Collections;

public class FlickrLabel : MonoBehaviour {
	public string flickrURL = string.Empty;

	void Start () {
	
	}
	
	void Update () {
	
	}

	IEnumerator delayClick(float delay){
		yield return new WaitForSeconds(delay);

		Application.OpenURL (flickrURL);
	}
	
	public void OnClick(){
		Debug.Log("click label");
		if (flickrURL != string.Empty) {
			if (SoundManager.Instance.pref_sound.val){
				SoundEventManager.I.PlayMulti(SoundManager.Instance.sfx_menu);
				StartCoroutine (delayClick (SoundEventManager.I.findcfg (SoundManager.Instance.sfx_menu).length));
				return;
			}else{
				Application.OpenURL (flickrURL);
				return;
			}
		}
	}

	void OnChange(){
		Debug.Log("onchange");
	}
}
