using UnityEngine;

public class LoadingScene : MonoBehaviour {


	// Use this for initialization
	void Start () {
        PluginScript.Instance.hidePub(1);
        PluginScript.Instance.showPub(0, 0, 0);

        // An empty target falls back to the home scene.
        if (GlobalManager.Instance.scene2Load == string.Empty)
            Application.LoadLevel("HomeScene");
        else
            Application.LoadLevel(GlobalManager.Instance.scene2Load);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
