/*
 * Shows a captured image in a UI Image that toggles between a home spot and an enlarged, centred
 * view. UpdateScreen loads the image, makes sure the tween components exist and opens the share
 * panel; after that, OnClick alternates between sizeUp and sizeDown. Merge adds the PhotoTaker's
 * pixels onto a screen capture.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class TakePicture : MonoBehaviour
{
	public Image screen;//zone image a ouvrir
	public Texture2D background;//background de l'image en cours pour le transformer en polaroid
	public Vector3 initScale;
	public Transform initPos0;
	private Vector3 initPos;//init position

	public Texture2D bgScreen;
	private PhotoTaker PT;

	private bool inTransition;

	private UITweenPosition tp;
	public UITweenScale ts;

	void Awake()
	{
		PT = GetComponent<PhotoTaker>();
	}

	void Start () 
	{
		if(screen.sprite == null)
			if(screen.gameObject.activeSelf)
				screen.gameObject.SetActive(false);
		// The home position is read after moving to initPos0, so sizeDown returns to initPos0's
		// spot; initScale is captured here too.
		screen.transform.position = initPos0.position;
		initScale = screen.transform.localScale;
		initPos = screen.rectTransform.anchoredPosition3D;
	}
	
	void Update ()
	{
		if(screen.sprite != null)
		{
			if(screen.gameObject.activeSelf == false)
				screen.gameObject.SetActive(true);
		}
	}

	public void UpdateScreen()
	{
		// Needs a texture named ScreenShot in a Resources folder; if none exists, bg is null and
		// reading its width throws.
		Texture2D bg = Resources.Load ("ScreenShot") as Texture2D;
		screen.sprite = Sprite.Create(bg, new Rect(0, 0, bg.width, bg.height), new Vector2(0, 0));
		
		if(screen.sprite != null)
		{
			if(screen.gameObject.activeSelf == false)
			{
				screen.gameObject.SetActive(true);
				if(screen.gameObject.GetComponent<UITweenScale>() == null)
				{
					ts = screen.gameObject.AddComponent<UITweenScale>();
					tp = screen.gameObject.AddComponent<UITweenPosition>();
				}
				else
				{
					ts = screen.gameObject.GetComponent<UITweenScale>();
					tp = screen.gameObject.GetComponent<UITweenPosition>();
				}
			}
		}

		// Runs even if the Image was already active, so the tweens always exist afterwards; sizeUp
		// and sizeDown do nothing while tp or ts is null.
		if(screen.gameObject.GetComponent<UITweenScale>() == null)
		{
			ts = screen.gameObject.AddComponent<UITweenScale>();
			tp = screen.gameObject.AddComponent<UITweenPosition>();
		}
		else if(screen.gameObject.GetComponent<UITweenScale>() != null && ts == null)
		{
			ts = screen.gameObject.GetComponent<UITweenScale>();
			tp = screen.gameObject.GetComponent<UITweenPosition>();
		}

		MainManager.Instance.panelFakeShare.SetActive(true);
	}

	IEnumerator Merge(){
		var merge = new Texture2D(bgScreen.width,bgScreen.height, TextureFormat.ARGB32, false);
		// ReadPixels must run after rendering finishes, hence the end-of-frame wait; it copies
		// from the screen's bottom-left at bgScreen's size.
		yield return new WaitForEndOfFrame();
		merge.ReadPixels(new Rect(0,0,bgScreen.width,bgScreen.height), 0 ,0 , false);
		merge.Apply();
		bgScreen = merge;

		//merge les 2 textures
		Color[] cols1 = bgScreen.GetPixels();
		Color[] cols2 = PT.rt.GetPixels();
		// Colours are summed per channel, so overlapping pixels brighten; pixels beyond the
		// shorter array keep only the capture.
		for (int i = 0; i < cols1.Length; i++) {
			if(i < cols2.Length)
				cols1[i] += cols2[i];
		}
		bgScreen.SetPixels(cols1);
		bgScreen.Apply();
		
		screen.sprite = Sprite.Create(bgScreen,new Rect(0,0,bgScreen.width,bgScreen.height),new Vector2(0,0));
	}

	public void OnClick()
	{
		if(transform.parent.gameObject.activeSelf == true && !inTransition)
		{
			// Unity's Vector3 equality is approximate, so a tween that ends at initPos counts as
			// home and the next click enlarges again.
			if(screen.rectTransform.anchoredPosition3D == initPos)
				sizeUp();
			else
				sizeDown();
		}
	}

	public void sizeUp()
	{
		if(tp != null && ts != null)
		{
			// Clicks are blocked for 0.5 s, longer than the 0.2 s tweens, so a toggle cannot start
			// in the middle of an animation.
			StartCoroutine(delayTransition(0.5f));
			tp.from = initPos;
			tp.to = new Vector3(0, 0, 0);
			tp.time = 0.2f;
			ts.from = initScale;
			ts.to = new Vector3(10, 10, 10);
			ts.time = 0.2f;
			tp.Play();
			ts.Play();
		}
	}

	public void sizeDown()
	{
		if(tp != null && ts != null)
		{
			StartCoroutine(delayTransition(0.5f));
			tp.from = screen.rectTransform.anchoredPosition3D;
			tp.to = initPos;
			tp.time = 0.2f;
			ts.from = screen.transform.localScale;
			ts.to = initScale;
			ts.time = 0.2f;
			tp.Play();
			ts.Play();
		}
	}

	IEnumerator delayTransition(float delay)
	{
		inTransition = true;
		yield return new WaitForSeconds(delay);
		inTransition = false;
	}
}
