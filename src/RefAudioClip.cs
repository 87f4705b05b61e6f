using UnityEngine;

/// <summary>
/// A reference to one sound of the game. It is also the sound's config that
/// SoundEventManager.findcfg returns: length is the clip's length in seconds, 0 without a clip.
/// </summary>
[System.Serializable]
public class RefAudioClip {
	public AudioClip clip;

	public float length
	{
		get {
			return clip != null ? clip.length : 0f;
		}
	}
}
