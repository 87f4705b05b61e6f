/*
 * Hides and shows the illustration with its scale tween, starting each tween only from the
 * matching end scale, so calls arriving mid-tween are ignored.
 */
using UnityEngine;

public class TextureIllustration : MonoBehaviour {
    UITweenScale ts;

	void Awake () {
        ts = GetComponent<UITweenScale>();
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    public void hideMe() {
        if (gameObject.transform.localScale == ts.from)
        {
            ts.Play();
        }
    }

    public void showMe() {
        if (gameObject.transform.localScale == ts.to)
        {
            ts.PlayReverse();
        }
    }

    public void showMeNow() {
        ts.Stop();
        gameObject.transform.localScale = new Vector3(1, 1, 1);
    }
}
