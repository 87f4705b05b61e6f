/*
 * Keeps one music player alive across scene loads: Awake registers the first instance statically,
 * and playMusic loops the assigned clip on its AudioSource.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour {

	private static		AudioManager	instance 	= null;
	public static		AudioManager	Instance	{	get { return instance; }	}
	
	public	AudioClip	music;

	void Awake()
	{
        // Later copies remove their own component and leave the first registration in place.
        if (instance != null && instance != this)
        {
            Destroy(this);
            Debug.Log("Destroy AudioManager instance !");
        }
        else
        {
            instance = this;
            DontDestroyOnLoad(this);
        }
    }
	
	// Use this for initialization
	void Start () {
	
	}

	public void	playMusic()
	{
		GetComponent<AudioSource>().clip = music;
		GetComponent<AudioSource>().loop = true;
		GetComponent<AudioSource>().Play();
	}
}
