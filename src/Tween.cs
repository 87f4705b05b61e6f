/*
 * Drives a per-frame interpolation of a Vector3 from one endpoint to another over time seconds
 * after a delay, shaped by curve, and hands each value to a subclass through UpdateMe. Play and
 * PlayReverse copy the endpoints into mfrom/mto, apply the start value through Init and reset lerp
 * to 0. Update then advances lerp each frame and, once it reaches 1, fires OnFinish and either
 * stops or restarts according to effect. Subclasses supply Init, UpdateMe and Current.
 */
using UnityEngine;

[System.Serializable]
public abstract class Tween : MonoBehaviour {
	public Vector3 from;
	public bool fromCurrent;
	public Vector3 to;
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
	protected Vector3 mfrom;
	protected Vector3 mto;

	protected bool _isForward = false;
	protected bool _isReverse = false;
	public bool isPlaying
	{
		get {
			return _isForward || _isReverse;
		}
	}
		
	/// <summary>
	/// -1 marks that no run is active; Update does nothing while it holds this value.
	/// </summary>
	protected float lerp = -1;
	protected float startTime;
	protected RectTransform rt;
	protected bool init = false;

	void Awake()
	{
		InitG();
	}
	void InitG()
	{
		if (init) return;
		init = true;
		rt = GetComponent<RectTransform>();
		if (fromCurrent) from = Current();
		if (toCurrent) to = Current();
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
				// The delay counts from the first Update after Play, not from the Play call
				// itself, and because mStarted is cleared at the end of each run it is applied
				// again on every Loop or Pong restart.
				startTime = Time.time + delay;
			}
			if (Time.time < startTime) return;
			// With time 0.5 and a 0.02 s frame, lerp grows by 2 × 0.02 = 0.04 per frame, so a run
			// takes about 25 frames; clamping makes the last value exactly curve.Evaluate(1).
			lerp += (1 / time) * Time.deltaTime;
			lerp = Mathf.Clamp01(lerp);

			UpdateMe(mfrom + (mto - mfrom) * curve.Evaluate(lerp));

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
			// A loop replays in the direction it was started in.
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
		Init(mfrom);
		startTime = Time.time;
		lerp = 0;
		_isForward = true;
	}
	
	public void PlayReverse()
	{
		InitG();
		mfrom = to;
		mto = from;
		Init(mfrom);
		startTime = Time.time;
		lerp = 0;
		_isReverse = true;
	}
	protected abstract void UpdateMe(Vector3 v);
	protected abstract void Init(Vector3 v);
	protected abstract Vector3 Current();
}
