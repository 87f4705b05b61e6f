using UnityEngine;

public class TweenResetEnabled : MonoBehaviour {
    void OnEnable()
    {
        // The scale tween plays again every time the object is turned on.
        GetComponent<UITweenScale>().Play();
    }

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
