using UnityEngine;
using AndroidPlugin;

/// <summary>
/// Check if amazon or scale down google play features.
/// </summary>
public class CheckAmazon : MonoBehaviour {

	/// <summary>
	/// Check if this is an amazon device
	/// </summary>
	public static bool is_Amazon = false;

	/// <summary>
	/// Singleton for the class. (not destroy on load)
	/// </summary>
	private static CheckAmazon _instance;
	public static CheckAmazon Instance { get { return _instance; } }

	void Awake()
	{
		// Check if the instance of the class already exists
		if (_instance != null && _instance != this)
		{
			
			// Removes only this duplicate component, and its GameObject stays.
			Destroy(this);
			return;
		}

		_instance = this;

		// Is Amazon
		if(Core.IsAmazon())
		{
			IsAmazon();
		}
		else if(!Core.IsAmazon())
		{
			is_Amazon = false;
		}
	}

	void IsAmazon()
	{
		is_Amazon = true;
		// Amazon devices turn off the inAppAndroid and gameCenter flags, and PluginScript must sit
		// on this GameObject.
		GetComponent<PluginScript>().inAppAndroid = false;
		GetComponent<PluginScript>().gameCenter = false;
	}

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
