using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Plays the short sounds of the game through AudioSources on this object, a free one or a new
/// one for each sound, so that sounds can overlap. The looping music plays through AudioManager, and
/// StopLoopNow stops it there. Callers check SoundManager's settings before playing.
/// </summary>
public class SoundEventManager : MonoBehaviour {

	private static SoundEventManager instance = null;
	public static SoundEventManager I { get { return instance; } }

	private List<AudioSource> sources = new List<AudioSource>();

	void Awake()
	{
		if (instance != null && instance != this)
		{
			Destroy(this);
			Debug.Log("Destroy SoundEventManager instance !");
			return;
		}
		instance = this;
		DontDestroyOnLoad(this);
	}

	/// <summary>
	/// Plays the sound once, after delay seconds. A null reference or a reference without a clip
	/// plays nothing.
	/// </summary>
	public void PlayMulti(RefAudioClip clip, float delay = 0)
	{
		if (clip == null || clip.clip == null)
			return;
		if (delay > 0)
			StartCoroutine(delayPlay(clip, delay));
		else
			play(clip);
	}

	IEnumerator delayPlay(RefAudioClip clip, float delay)
	{
		yield return new WaitForSeconds(delay);
		play(clip);
	}

	void play(RefAudioClip clip)
	{
		AudioSource source = sources.Find(s => !s.isPlaying);
		if (source == null)
		{
			source = gameObject.AddComponent<AudioSource>();
			sources.Add(source);
		}
		source.clip = clip.clip;
		source.loop = false;
		source.Play();
	}

	/// <summary>
	/// The config of a sound; its length is what the delayed clicks wait for.
	/// </summary>
	public RefAudioClip findcfg(RefAudioClip clip)
	{
		return clip != null ? clip : new RefAudioClip();
	}

	/// <summary>
	/// Stops the looping sound at once if it is the music that AudioManager plays.
	/// </summary>
	public void StopLoopNow(RefAudioClip clip)
	{
		AudioManager am = AudioManager.Instance;
		if (clip == null || clip.clip == null || am == null || am.music != clip.clip)
			return;
		am.GetComponent<AudioSource>().Stop();
	}
}
