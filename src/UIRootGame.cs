/*
 * Switches to the game music and sets up a root's camera: in two-player mode playerNum 1 takes the
 * bottom half of the screen and 2 the top half, otherwise player 1 keeps the full screen.
 */
using UnityEngine;

public class UIRootGame : MonoBehaviour {

    public bool TwoPlayerMode = false;
    public int playerNum = 1;
    public Camera currentCamera;

	// Use this for initialization
	void Start () {
        SoundManager.Instance.SwitchMusic("Game");

        if (TwoPlayerMode)
        {
            if (playerNum == 1)
            {
                currentCamera.rect = new Rect(0, 0, 1, 0.5f);
                currentCamera.orthographicSize = 0.5f;
            }
            else if (playerNum == 2)
            {
                currentCamera.rect = new Rect(0, 0.5f, 1, 0.5f);
                currentCamera.orthographicSize = -0.5f;
            }
            else
            { Debug.LogError("Player Num not set !!!"); }
        }
        else if (playerNum != 1)
        {
            // Other roots are destroyed in single-player mode.
            Destroy(this.gameObject);
        }
        else
        {
            currentCamera.rect = new Rect(0, 0, 1, 1);
            currentCamera.orthographicSize = 1f;
        }
	}
}
