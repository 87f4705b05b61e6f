using UnityEngine;

/// <summary>
/// Tweens the localEulerAngles of this object, in degrees.
/// </summary>
[System.Serializable]
[AddComponentMenu("UITween/Tween Rotation")]
public class UITweenRotation : Tween {
	protected override void UpdateMe(Vector3 v)
	{
		transform.localEulerAngles = v;
	}
	protected override void Init(Vector3 v)
	{
		transform.localEulerAngles = v;
	}
	protected override Vector3 Current()
	{
		return transform.localEulerAngles;
	}
}
