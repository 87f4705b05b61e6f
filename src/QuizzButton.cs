/*
 * Answer button. setText stores the answer text and whether it is correct. OnClick reacts only
 * when MainManager.canPlay is set, no other button is pressed and this button has not been clicked
 * yet. It then turns the button green or red, calls validAnswer or badAnswer, and disables its
 * tween until resetButton.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Nix;

public class QuizzButton : MonoBehaviour
{

	public string text = string.Empty;
	public int playerNum = 1;
	public bool isGoodAnswer = false;
	public Text label;
	public bool AlreadyClicked = false;
	private ButtonTween btnTween;
	private UnityEngine.UI.Graphic graphic;
	public List<ButtonTween> othersButtons;

	void Awake ()
	{
		btnTween = GetComponent<ButtonTween> ();
		graphic = GetComponent<UnityEngine.UI.Graphic> ();
	}

	// Update is called once per frame
	void Update ()
	{
	
	}

	public void setText (string str, bool isGoodOne, int player)
	{
		// When the text holds that mark twice in a row, every occurrence of it is removed. Line
		// breaks are always dropped.
		if (str.Replace ("\u200E\u200E", string.Empty) != str) {
			str = str.Replace ("\u200E", string.Empty);
		}
		if (str.Contains ("\n")) {
			str = str.Replace ("\n", string.Empty);
		}
		text = str;
		label.text = text;
		isGoodAnswer = isGoodOne;
	}

	public void OnClick ()
	{
		if (MainManager.Instance.canPlay) {

			// Ignores the click while any other button is being pressed.
			for (int i = 0; i < othersButtons.Count; i++) {
				if (othersButtons [i].onPress) {
					return;
				}
			}
			if (AlreadyClicked) {
				return;
			}
			if (isGoodAnswer) {
				graphic.color = new Color (0f, 1f, 0f);
				MainManager.Instance.validAnswer ();
				AlreadyClicked = true;
				btnTween.disabled = true;
			} else {
				graphic.color = new Color (1f, 0f, 0f);
				MainManager.Instance.badAnswer ();
				AlreadyClicked = true;
				btnTween.disabled = true;
			}
		}
	}

	public void resetButton ()
	{
		graphic.color = new Color (1f, 1f, 1f);
		AlreadyClicked = false;
		btnTween.disabled = false;
	}
}
