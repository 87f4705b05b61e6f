using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Animates scale through UITweenScale and, if a colour option is on when Awake runs, colour
/// through UITweenColor on the same object. Pointer callbacks start the tweens, and Update chains a
/// finished press back to over and restarts the idle pop.
/// </summary>
public class ButtonTween : MonoBehaviour, IPointerEnterHandler , IPointerDownHandler, IPointerExitHandler, IPointerUpHandler { 

	[Header("State")]
	public bool onPress;
	public bool onOver;
	public bool disabled;

	// the scales of the object.
	private Vector3 initScale;
	private Vector3 targetScaleOver;
	private Vector3 targetScalePress;
	private Vector3 targetScalePop;

	// the color managed
	private UnityEngine.UI.Graphic graphic;
	private Color initColor;


	// press settings
	[Header("Settings Press")]
	public bool usePress = true;
	public float percentScalePress = 10;
	public float timePress = 0.1f;
	public float delayPress = 0.0f;
	private bool playAnimPress = false;
	public AnimationCurve curvePress;

	public bool useColorPress = false;
	public Color colorPress ;
	public float timeColorPress = 0.1f;
	public float delayColorPress = 0.0f;
	public AnimationCurve curveColorPress;

	// over settings
	[Header("Settings Over")]
	public bool useOver = true;
	public float percentScaleOver = 5;
	public float timeOver = 0.1f;
	public float delayOver = 0.0f;
	private bool playAnimOver = false;
	public AnimationCurve curveOver;

	public bool useColorOver = false;
	public Color colorOver;
	public float timeColorOver = 0.1f;
	public float delayColorOver = 0.0f;
	public AnimationCurve curveColorOver;


	// pop settings
	[Header("Settings Pop")]
	public bool usePop = false;
	public float percentScalePop = 5;
	public float timePop = 0.5f;
	public float delayPop = 0;
	public AnimationCurve curvePop;

	// actif sprite
	[Header("Sprite")]
	public GameObject actifSprite;

	// actif state managemnt variables
	[Header("Actif State")]
	public bool useActifScale = false;
	public float percentScaleActif = 10;
	public bool isActif = false;
	public bool dependsOnOthersButtons;
	public List<GameObject> otherButtons;
	public int numberButtons = 0;

	// tween scale & color component.
	private UITweenScale ts;
	private UITweenColor tc;

	// button managment reference
	private UnityEngine.UI.Selectable thisButton; 

	// save the last animation to know when multiple triggers have been triggered.
	private string tanim = string.Empty;
	private string tcolo = string.Empty;

	void Awake(){
		graphic = GetComponent<UnityEngine.UI.Graphic> ();
		// The colour tween exists only if useColorOver or useColorPress was set when Awake ran.
		if (useColorOver || useColorPress) {
			if (GetComponent<UITweenColor> () == null) {
				tc = gameObject.AddComponent<UITweenColor> ();
			} else {
				tc = GetComponent<UITweenColor> ();
			}
			initColor = graphic.color;
			tc.from = initColor;
			tc.fromCurrent = true;
		}

		if (GetComponent<UITweenScale> () == null) {
			ts = gameObject.AddComponent<UITweenScale> ();
		} else {
			ts = GetComponent<UITweenScale> ();
		}
		// initScale is the rest size that every percentage is taken from, e.g. (1,1,1) with
		// percentScaleOver 5 gives (1.05,1.05,1.05).
		initScale = transform.localScale;
		ts.from = initScale;
		ts.fromCurrent = true;
	}
			

	// init vars.
	void Start () {
		targetScalePop = initScale + ((initScale*percentScaleOver) / 100);
		ts.to = targetScalePop;

		// disable actif sprite for taskbar
		if (actifSprite != null) {
			actifSprite.SetActive (false);
		}

		thisButton = GetComponent<UnityEngine.UI.Selectable> ();

		// if not disabled and using pop animation, pop !
		if (!disabled) {
			if (usePop) {
				switchAnim ("pop");
				ts.Play ();
			} 
		}

		// if button using Actif animation, launch it
		if(useActifScale == true && isActif == true)
			transform.localScale = initScale + ((initScale*percentScaleActif) / 100);
	}
	void OnEnable()
	{
		// fix bug over animation if the button is disabled/enabled while the pop is working.
		if (ts != null) {
			// Re-enabling mid-tween would leave the button stuck at a grown scale, so snap back to
			// initScale and drop the pending flags.
			if (playAnimOver || playAnimPress) {
				ts.Stop ();
				transform.localScale = initScale;
				playAnimOver = playAnimPress = false;
			}
		}

		// fix bug over animation if the button is disabled/enabled while the pop is working.
		if (tc != null) {
			tc.Stop ();
			graphic.color = initColor;
		}
	}

	void Update(){
		// if button enabled, listen over and press behaviours.
		if (!disabled) {
			#region over listener.
			// Idle means not over, not pressed and no scale tween running; in that state the
			// looping pop restarts if it is used.
			if ((!onOver && !onPress) && ts != null && !ts.isPlaying && !playAnimOver && !playAnimPress) {
				if (usePop) {
					switchAnim ("pop");
				}
			} else if (ts != null && usePop && ts.curve == curvePop && ts.isPlaying && onOver) {
				// on boucle la lueur, arrête la.
				ts.effect = Tween.Effect.None;
			}
			#endregion

			#region press listener
			// is press processed ?
			if (ts != null && playAnimPress && !ts.isPlaying && !onPress) {
				// A press tween finished after release: if the pointer is still over, grow to the
				// over scale instead of resting.
				if (onOver) {
					if (useOver) {
						switchAnim ("over");
						ts.Play ();
						playAnimOver = true;
					}

					if (useColorOver && useColorPress) {
						switchColor ("over");
					}

				}
				playAnimPress = false;
			} else if (ts != null && playAnimOver && !ts.isPlaying && !onOver) {
				// The over tween finished with the pointer gone, so clear the flag and let the
				// idle pop start again.
				playAnimOver = false;
			}
			#endregion
		}


		// use disable behaviour
		if (disabled == true && thisButton.interactable == true) {
			// Keeps the Selectable's interactable in step with disabled. Disabling also lets a
			// looping pop end after its current cycle and clears the pointer state.
			ts.effect = Tween.Effect.None;
			thisButton.interactable = false;
			onOver = onPress = false;
		} else if (disabled == false && thisButton.interactable == false) {
			thisButton.interactable = true; 
		}
	}

	// Mouse Enter element
	public void OnPointerEnter(PointerEventData eventData){ 
		if (!disabled) {
			onOver = true;

			// Dragging back in while the button is still held replays the press scale, not the
			// over scale.
			if (onPress && usePress) {
				if (ts != null && usePress) {
					switchAnim ("press");
					ts.Play ();
					playAnimPress = true;
				}
			} else if (ts != null && useOver) {
				
				switchAnim ("over");
				ts.Play ();
				playAnimOver = true;

			}


			// color over & press
			if (onPress && useColorPress) {
				switchColor ("press");
			} 

			// The over colour applies unless the button is held and a press colour is in use.
			if ((!onPress || (onPress && !useColorPress)) && useColorOver) {
				switchColor ("over");
			}

			// if actif state sprite exist, make it visible if it's not actif yet.
			if (actifSprite != null && onPress)
				actifSprite.SetActive (true);
		}
	}

	// Click on the element
	public void OnPointerDown(PointerEventData eventData){ 
		if (!disabled) {
			onOver = true;
			onPress = true;

			if (ts != null && usePress) {
				switchAnim ("press");
				ts.Play ();
				playAnimPress = true;
			} 

			if (useColorPress) {
				switchColor ("press");
			} 

			// if actif state sprite exist, make it visible if it's not actif yet.
			if (actifSprite != null)
				actifSprite.SetActive (true);
		}
	}

	// mouse leave element
	public void OnPointerExit(PointerEventData eventData){
		if (!disabled) {
			onOver = false;

			// in/out over / press
			if (useOver || onPress && usePress) {
				goReverse ();
			}

			// in/out over/ press color
			if (useColorOver || onPress && useColorPress) {
				goReverseColor ();
			}
			// if actif state sprite exist, make it visible if it's not actif yet.
			if (actifSprite != null)
				actifSprite.SetActive (false);  
		}
	}

	// on Press wait for mouse release
	public void OnPointerUp(PointerEventData eventData){
		if (!disabled) {

			onPress = false; 

			// press is done, go back to normal scale !
			if (usePress && onOver) {

				// if we use a actif state
				if (useActifScale) {
					// we selecte a button in the group
					if (dependsOnOthersButtons) {
						// Releasing over the button counts as a click. In a group it becomes the
						// active button, and SwitchActifState resets the others.
						isActif = true;
						SwitchActifState ();
					} else {
						// we just want a on/off actif state
						isActif = !isActif;
	
					}
				}

				goReverse ();
			} 

			// in/out press color
			if (useColorPress && onOver) {
				goReverseColor ();
			} 

			// if actif state sprite exist, make it visible if it's not actif yet.
			if (actifSprite != null)
				actifSprite.SetActive (false);  
		}
	}

	// Hide the stays of other buttons
	public void SwitchActifState() {
		// Entries without a ButtonTween are skipped. For buttons using actif scale, goReverse
		// shrinks each one from its current scale to initScale, since isActif is now false.
		for (int i = 0; i < otherButtons.Count; i++) {
			if (otherButtons[i].GetComponent<ButtonTween>() != null) {
				otherButtons [i].GetComponent<ButtonTween> ().isActif = false;
				otherButtons [i].GetComponent<ButtonTween> ().goReverse ();
			}
		}
	}


	// manage the animations
	void switchAnim(string anim){
		if (!disabled) {

			if (ts.isPlaying) {
				ts.Stop ();
			}

			switch (anim) {
			case "over":
				// tanim remembers the last case, so repeating it only refreshes the target and
				// keeps time, delay and curve.
				if (tanim != anim) {			
					targetScaleOver = initScale + ((initScale * percentScaleOver) / 100);
					ts.to = targetScaleOver;
					ts.time = timeOver;
					ts.delay = delayOver;
					ts.curve = curveOver;
					ts.effect = Tween.Effect.None;
				}
				// side case : when the actif state change, the button scale too
				else
				{
					ts.to = targetScaleOver;
				}

				break;

			case "press":
				if (tanim != anim) {
					targetScalePress = initScale + ((initScale * percentScalePress) / 100);
					ts.to = targetScalePress;
					ts.time = timePress;
					ts.delay = delayPress;
					ts.curve = curvePress;
					ts.effect = Tween.Effect.None;
				}
				// side case : when the actif state change, the button scale too
				else
				{
					ts.to = targetScalePress;
				}
		
				break;

			case "pop":
				if (tanim != anim) {
					targetScalePop = initScale + ((initScale * percentScalePop) / 100);
					ts.to = targetScalePop;
					ts.time = timePop;
					ts.delay = delayPop;
					ts.curve = curvePop;
					// Pop loops until something sets effect back to None, and both branches start
					// it here.
					ts.effect = Tween.Effect.Loop;
					ts.Play ();
				} else {
					ts.effect = Tween.Effect.Loop;
					ts.Play ();
				}
				break;


			default:
				break;
			}

			tanim = anim;
		}
	}

	/// Reverse animation scale
	public void goReverse(){
		if (ts != null) {
			// The reverse runs from the current scale (to) back to the rest scale (from), so
			// shrinking starts wherever the last tween left off.
			ts.to = transform.localScale;

			// if actif State, modify the from in/out target
			if (useActifScale) {
				// With actif scale, rest is initScale grown by percentScaleActif while active,
				// e.g. (1,1,1) at 10 gives (1.1,1.1,1.1).
				if (isActif)
					ts.from = initScale + ((initScale * percentScaleActif) / 100);
				else
					ts.from = initScale;
			}
			ts.PlayReverse ();
		}

	}

	/// Reverse animation color
	void goReverseColor(){
		if (tc != null) {
			// Still over after a release: fade back to the over colour, not the initial one.
			if (onOver && useColorOver) {
				tc.from = colorOver;
			} else {
				tc.from = initColor;
			}

			// we don't to know the state before calling this function to know whcih is the real from in/out target, so we use the crurrent color.
			tc.to = graphic.color;
			tc.PlayReverse ();
		}
	}

	// manage the colors animations.
	void switchColor(string colo){
		if (!disabled) {

			if (tc.isPlaying) {
				tc.Stop ();
			}

			switch (colo) {
			case "over":
				// permit to update some parameters with all the condition but don't have to reset the beginning indicator.
				if (tcolo != colo) {
					// Starting from the graphic's current colour means switching mid-fade does not
					// jump.
					tc.from = graphic.color;
					tc.to = colorOver;
					tc.time = timeColorOver;
					tc.delay = delayColorOver;
					tc.curve = curveColorOver;
					tc.effect = UITweenColor.Effect.None;
				} else {
					tc.to = colorOver;
				}
				break;

			case "press":
				if (tcolo != colo) {
					tc.from = graphic.color;
					tc.to = colorPress;
					tc.time = timeColorPress;
					tc.delay = delayColorPress;
					tc.curve = curveColorPress;
					tc.effect = UITweenColor.Effect.None;
				} else {
					tc.to = colorPress;
				}

				break;
			default:
				break;
			}
			tc.Play ();

			// keep in memory the last animation.
			tcolo = colo;
		}
	}
}
