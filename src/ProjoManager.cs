/*
 * Moves a projected image between three vertical stops with a position tween and plays a rotation
 * tween on each move. A move to the top while the one-player quiz is shown also starts a
 * coroutine. That coroutine hides the answer lock, waits the tween time, starts photo capture and
 * then sets MainManager's canPlay flag. diplayProjoFull moves the image to the bottom and clears
 * that flag.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ProjoManager : MonoBehaviour {

	public GameObject panelProjo;		// panel matching video size
	public Image projoTexture; 			// projo
	
	public UITweenPosition projoTween;	// tween 
	public UITweenRotation ProjoTweenBitognio;	// rotation tween 
	
	public void setTweenPostion(GlobalEnums.enumProjoDirection projoDirection)
	{
        Debug.Log("setTweenPostion : " + projoDirection.ToString());

		// Each case stops the tween and starts from the current anchored position, so an
		// interrupted move carries on from where it stopped.
		switch (projoDirection)
		{
            case GlobalEnums.enumProjoDirection.ToTop:
			    projoTween.Stop();
			    projoTween.from = projoTexture.rectTransform.anchoredPosition3D;
			    projoTween.to = new Vector3(0, 395f ,0);
			    projoTween.Play();

                if(MainManager.Instance.quizzOnePlayer.gameObject.activeSelf)
                    StartCoroutine(delayStartGame(projoTween.time));
				break;
		    case GlobalEnums.enumProjoDirection.ToBottom:
			    projoTween.Stop();
			    projoTween.from = projoTexture.rectTransform.anchoredPosition3D;
			    projoTween.to = new Vector3(0,-12,0);
			    projoTween.Play();
			    break;
            case GlobalEnums.enumProjoDirection.ToUpQuestion:
                projoTween.Stop();
                projoTween.from = projoTexture.rectTransform.anchoredPosition3D;
                projoTween.to = new Vector3(0, 94, 0);
                projoTween.Play();
                break;
		}

        ProjoTweenBitognio.Play();
	}

    /// <summary>
    /// The delay passed in is the tween time, so canPlay turns true only once the image has reached
    /// the top.
    /// </summary>
    IEnumerator delayStartGame(float delay)
    {
        MainManager.Instance.quizzOnePlayer.AnswerLock.gameObject.SetActive(false);

        yield return new WaitForSeconds(delay);

        MainManager.Instance.buttonPicture.GetComponent<PhotoTaker>().StartShooting("InGame");

        MainManager.Instance.canPlay = true;
    }
	
	/// <summary>
	/// Unlike setTweenPostion, this always starts from the bottom stop rather than the current
	/// position.
	/// </summary>
	public void StartPosition()
	{

		projoTween.Stop();
		projoTween.from = new Vector3(0,-12,0);
		projoTween.to = new Vector3(0, 395f ,0);
		projoTween.Play();
	}
	
	public void diplayProjoFull()
	{
	    setTweenPostion(GlobalEnums.enumProjoDirection.ToBottom);
		MainManager.Instance.canPlay = false;
	}

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
