/*
 * Animates a UI Graphic's color between from and to over time seconds after delay, shaped by
 * curve, using the same run, delay and Loop/Pong restart scheme as the alpha and Vector3 tweens.
 * The Graphic is fetched once in InitG, which Play and PlayReverse also call, and fromCurrent or
 * toCurrent copy its color at that moment.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
[AddComponentMenu("UITween/Tween Color")]
public class UITweenColor : MonoBehaviour {
	public Color from = Color.white;
	public bool fromCurrent;
	public Color to = Color.white;
	public bool toCurrent;
	public float delay;
	public System.Action OnFinish = () => { };
	public enum PlayOnStart { None, Play, PlayReverse }
	[SerializeField]
	public PlayOnStart playOnStart;
	public enum Effect { None, Loop, Pong }
	[SerializeField]
	public Effect effect;
	[SerializeField]
	public AnimationCurve curve = AnimationCurve.Linear(0,0,1,1);
	public float time = 1.0f;
	protected bool mStarted;
	protected Color mfrom;
	protected Color mto;

	protected bool _isForward = false;
	protected bool _isReverse = false;
	public bool isPlaying
	{
		get {
			return _isForward || _isReverse;
		}
	}
		
	/// <summary>
	/// -1 means idle: Update writes no color until Play or PlayReverse resets this to 0.
	/// </summary>
	protected float lerp = -1;
	protected float startTime;
	protected RectTransform rt;
	protected bool init = false;
	protected Graphic graphic;

	void Awake()
	{
		InitG();
	}
	void InitG()
	{
		if (init) return;
		init = true;
		rt = GetComponent<RectTransform>();
		graphic = GetComponent<Graphic>();
		if (fromCurrent) from = graphic.color;
		if (toCurrent) to = graphic.color;
	}
	// tween the color change
	void Start () {
		if (playOnStart == PlayOnStart.Play) Play();
		else if (playOnStart == PlayOnStart.PlayReverse) PlayReverse();
	}
	
	// Update is called once per frame
	void Update () {
		if (isPlaying && lerp != -1)
		{
			if (!mStarted && lerp == 0)
			{
				mStarted = true;
				startTime = Time.time + delay;
			}
			if (Time.time < startTime) return;
			lerp += (1 / time) * Time.deltaTime;
			lerp = Mathf.Clamp01(lerp);

			// Color arithmetic is per channel, alpha included: going from white to (1,0,0,1), a
			// curve value of 0.5 gives (1,0.5,0.5,1).
			graphic.color = mfrom + (mto - mfrom) * curve.Evaluate(lerp);

			if (lerp >= 1)
			{
				OnFinish();
				lerp = -1;
				mStarted = false;
				if (effect != Effect.None) RestartWithEffect();
				else Stop();
			}
		}
	}
	void RestartWithEffect()
	{
		if (effect == Effect.Loop)
		{
			if (_isReverse) PlayReverse();
			else Play();
		} else if (effect == Effect.Pong)
		{
			if (_isForward)
			{
				_isForward = false;
				PlayReverse();
			} else if (_isReverse)
			{
				_isReverse = false;
				Play();
			}
		}
	}
	public void Stop()
	{
		_isForward = false;
		_isReverse = false;
	}
	public void Play()
	{
		InitG();
		mfrom = from;
		mto = to;
		graphic.color = mfrom;
		startTime = Time.time;
		lerp = 0;
		_isForward = true;
	}
	
	/// <summary>
	/// Reverse swaps the endpoints only into mfrom/mto and leaves from and to untouched, so a later
	/// Play still runs in the original direction.
	/// </summary>
	public void PlayReverse()
	{
		InitG();
		mfrom = to;
		mto = from;
		graphic.color = mfrom;
		startTime = Time.time;
		lerp = 0;
		_isReverse = true;
	}
}
