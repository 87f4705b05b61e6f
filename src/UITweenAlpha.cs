/*
 * Fades a CanvasGroup's alpha from from to to, or back, over time seconds after delay, following
 * curve, with the same run, delay and restart logic as the Vector3 tween. InitG fetches the
 * CanvasGroup once, guarded by init, and can snapshot its current alpha into from or to. Play and
 * PlayReverse call InitG themselves, so they work even if called before Awake.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
[AddComponentMenu("UITween/Tween Alpha")]
public class UITweenAlpha : MonoBehaviour {
	public float from;
	public bool fromCurrent;
	public float to = 1;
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
	public AnimationCurve curve = AnimationCurve.Linear(0, 0, 1, 1);
	public float time = 1.0f;
	protected bool mStarted;
	protected float mfrom;
	protected float mto;

	protected bool _isForward = false;
	protected bool _isReverse = false;
	public bool isPlaying
	{
		get {
			return _isForward || _isReverse;
		}
	}
		
	protected float lerp = -1;
	protected float startTime;
	protected CanvasGroup canvasGroup;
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
		// Every later alpha read and write goes through this reference, so the GameObject needs a
		// CanvasGroup.
		canvasGroup = GetComponent<CanvasGroup>();
		if (fromCurrent) from = canvasGroup.alpha;
		if (toCurrent) to = canvasGroup.alpha;
	}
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

			canvasGroup.alpha = mfrom + (mto - mfrom) * curve.Evaluate(lerp);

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
			// Pong flips direction each cycle: a forward run clears _isForward before PlayReverse
			// sets _isReverse, so only one direction flag is set at a time.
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
		// The start value is written at once so it holds throughout the delay, since Update writes
		// nothing until startTime is reached.
		canvasGroup.alpha = mfrom;
		startTime = Time.time;
		lerp = 0;
		_isForward = true;
	}
	
	public void PlayReverse()
	{
		InitG();
		mfrom = to;
		mto = from;
		canvasGroup.alpha = mfrom;
		startTime = Time.time;
		lerp = 0;
		_isReverse = true;
	}
}
