using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tweens the fillAmount of the Image on this object between from and to. Each run first sets the
/// Image's fillMethod to FillMethod, so a caller can reveal with one method and hide with another.
/// InitG reads that Image, so one must be present.
/// </summary>
[System.Serializable]
[AddComponentMenu("UITween/Tween Fill")]
public class UITweenFill : MonoBehaviour {
	public float from;
	public bool fromCurrent;
	public float to = 1;
	public bool toCurrent;
	public float delay;
	public Image.FillMethod FillMethod = Image.FillMethod.Radial360;	// Image's own default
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
		
	/// <summary>
	/// -1 marks that no run is in progress; Play and PlayReverse set it to 0.
	/// </summary>
	protected float lerp = -1;
	protected float startTime;
	protected Image image;
	protected bool init = false;

	void Awake()
	{
		InitG();
	}
	void InitG()
	{
		if (init) return;
		init = true;
		image = GetComponent<Image>();
		// Read only on the first InitG, at Awake or at the first Play.
		if (fromCurrent) from = image.fillAmount;
		if (toCurrent) to = image.fillAmount;
	}
	void Start () {
		if (playOnStart == PlayOnStart.Play) Play();
		else if (playOnStart == PlayOnStart.PlayReverse) PlayReverse();
	}
	
	// Update is called once per frame
	void Update () {
		if (isPlaying && lerp != -1)
		{
			// The delay counts from the first Update of a run, not from the Play call.
			if (!mStarted && lerp == 0)
			{
				mStarted = true;
				startTime = Time.time + delay;
			}
			if (Time.time < startTime) return;
			// lerp advances by deltaTime / time; with time 0 the run ends in one frame.
			lerp += (1 / time) * Time.deltaTime;
			lerp = Mathf.Clamp01(lerp);

			image.fillAmount = mfrom + (mto - mfrom) * curve.Evaluate(lerp);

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
		// The fill method and the start amount are applied at once, even while a delay is pending.
		image.fillMethod = FillMethod;
		image.fillAmount = mfrom;
		startTime = Time.time;
		lerp = 0;
		_isForward = true;
	}
	
	public void PlayReverse()
	{
		InitG();
		mfrom = to;
		mto = from;
		image.fillMethod = FillMethod;
		image.fillAmount = mfrom;
		startTime = Time.time;
		lerp = 0;
		_isReverse = true;
	}
}
