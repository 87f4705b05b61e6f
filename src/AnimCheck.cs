using UnityEngine;

public class AnimCheck : MonoBehaviour {

	// tween
	UITweenFill tweenFill;
	
	// Use this for initialization
	void Start () {
        tweenFill = GetComponent<UITweenFill>();
	}
	
	// Update is called once per frame
	void Update () {

	}
	
	void OnEnable()
	{
        // OnEnable can run before Start, so the tween is fetched here if it is still missing.
        if (tweenFill == null)
            tweenFill = GetComponent<UITweenFill>();

		tweenFill.Play();
	}
}
