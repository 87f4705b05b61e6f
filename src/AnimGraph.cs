using UnityEngine;

/// <summary>
/// Grows a stats bar: each time it is enabled, the height (sizeDelta.y) of its RectTransform
/// rises from 0 to targetPercent % of initSize in time seconds. StatsGraph sets both values just
/// after instantiating the bar; while initSize is 0 the bar is left alone, so the template bar
/// keeps its size.
/// </summary>
public class AnimGraph : MonoBehaviour {

	public float initSize;
	public float targetPercent;
	public float time = 0.5f;

	private RectTransform rt;
	private float lerp = -1;	// -1: not growing

	void Awake()
	{
		rt = GetComponent<RectTransform>();
	}

	void OnEnable()
	{
		lerp = 0;
		if (initSize > 0)
			setHeight(0);
	}

	void Update()
	{
		if (lerp == -1 || initSize <= 0)
			return;
		lerp = Mathf.Clamp01(lerp + Time.deltaTime / time);
		setHeight(lerp);
		if (lerp >= 1)
			lerp = -1;
	}

	void setHeight(float part)
	{
		// A category without questions gives NaN or infinity: shown as an empty bar.
		float percent = targetPercent;
		if (float.IsNaN(percent) || float.IsInfinity(percent))
			percent = 0;
		rt.sizeDelta = new Vector2(rt.sizeDelta.x, initSize * percent / 100f * part);
	}
}
