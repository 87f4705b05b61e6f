using UnityEngine;

public class NextButton : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void OnClick(){
		// Moves to the next question, then plays the menu sound if sound is on.
		MainManager.Instance.nextQuestion ();
		if (SoundManager.Instance.pref_sound.val) {
			SoundEventManager.I.PlayMulti (SoundManager.Instance.sfx_menu, 0);
		}

	}
}
