using UnityEngine;

/// <summary>
/// Tweens the localScale of this object.
/// </summary>
[System.Serializable]
[AddComponentMenu("UITween/Tween Scale")]
public class UITweenScale : Tween {
	protected override void UpdateMe(Vector3 v)
	{
		transform.localScale = v;
	}
	protected override void Init(Vector3 v)
	{
		transform.localScale = v;
	}
	protected override Vector3 Current()
	{
		return transform.localScale;
	}
}
