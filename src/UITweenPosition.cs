using UnityEngine;

/// <summary>
/// Tweens the anchoredPosition3D of the RectTransform on this object.
/// </summary>
[System.Serializable]
[AddComponentMenu("UITween/Tween Position")]
public class UITweenPosition : Tween {
	protected override void UpdateMe(Vector3 v)
	{
		rt.anchoredPosition3D = v;
	}
	protected override void Init(Vector3 v)
	{
		rt.anchoredPosition3D = v;
	}
	protected override Vector3 Current()
	{
		return rt.anchoredPosition3D;
	}
}
