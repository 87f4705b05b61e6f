using UnityEngine;

/// <summary>
/// The music and sound settings and the named sounds of the game. Only the first instance survives
/// scene loads. The looping music of the current scene plays through AudioManager while
/// pref_music is on; the short sounds play through SoundEventManager.
/// </summary>
public class SoundManager : MonoBehaviour {

	private static SoundManager instance = null;
	public static SoundManager Instance { get { return instance; } }

	// Kept across runs in PlayerPrefs, both on by default.
	public PrefBool pref_music;
	public PrefBool pref_sound;

	[Header("Music")]
	public RefAudioClip music_home;
	public RefAudioClip music_ingame;
	public RefAudioClip jingle_victory;

	[Header("SFX")]
	public RefAudioClip sfx_menu;
	public RefAudioClip sfx_back;
	public RefAudioClip sfx_good;
	public RefAudioClip sfx_wrong;
	public RefAudioClip sfx_smallApplause;
	public RefAudioClip sfx_bigApplause;

	private RefAudioClip currentMusic;	// the music of the current scene

	void Awake()
	{
		if (instance != null && instance != this)
		{
			// A duplicate takes its whole GameObject, its SoundEventManager too.
			Destroy(this.gameObject);
			Debug.Log("Destroy SoundManager instance !");
			return;
		}
		instance = this;
		DontDestroyOnLoad(this);

		pref_music = new PrefBool("pref_music", true);
		pref_sound = new PrefBool("pref_sound", true);
	}

	/// <summary>
	/// Picks the music of the scene, "Home" or "Game", and plays it if the music is on.
	/// </summary>
	public void SwitchMusic(string scene)
	{
		currentMusic = scene == "Game" ? music_ingame : music_home;
		if (pref_music.val)
			playMusic();
	}

	/// <summary>
	/// Follows pref_music: plays the current scene's music or stops it.
	/// </summary>
	public void Switch_MusicState()
	{
		if (pref_music.val)
			playMusic();
		else
			SoundEventManager.I.StopLoopNow(currentMusic);
	}

	void playMusic()
	{
		AudioManager am = AudioManager.Instance;
		if (am == null || currentMusic == null || currentMusic.clip == null)
			return;
		// The same music already playing goes on without restarting.
		if (am.music == currentMusic.clip && am.GetComponent<AudioSource>().isPlaying)
			return;
		am.music = currentMusic.clip;
		am.playMusic();
	}
}
