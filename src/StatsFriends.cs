/*
 * Holds the scene references for a friends stats panel: a friend prefab, a list of friend objects,
 * an empty-state label, a connect button and a scroll content rect.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class StatsFriends : MonoBehaviour
{
	public GameObject friend;
	public List<GameObject> friendList;
	public Text empty;
	public GameObject btnConnectStats;

	private GameObject mainCharacter;
	public RectTransform content;

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	public void InitFBpanel(bool connect){
		
	}

	void loadFriendsScore(string[] ids, string[] names, int[] scores){

	}

	void loadPicture(string ID, string url, Texture2D picture){

	}
}
