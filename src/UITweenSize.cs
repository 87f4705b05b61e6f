using UnityEngine;

/// <summary>
/// Tweens the sizeDelta of the RectTransform on this object: x and y of the Vector3, z unused.
/// </summary>
[System.Serializable]
[AddComponentMenu("UITween/Tween Size")]
public class UITweenSize : Tween {
	protected override void UpdateMe(Vector3 v)
	{
		rt.sizeDelta = new Vector2(v.x, v.y);
	}
	protected override void Init(Vector3 v)
	{
		rt.sizeDelta = new Vector2(v.x, v.y);
	}
	protected override Vector3 Current()
	{
		return new Vector3(rt.sizeDelta.x, rt.sizeDelta.y, 0);
	}
}
