/*
 * Slides a popup from y 900 to the origin with a position tween when it is enabled, and on hide
 * runs the tween in reverse back toward y 900. Update watches for that reverse run to finish and
 * then deactivates the parent panel.
 */
using UnityEngine;

public class AnimPopup : MonoBehaviour
{
    private UITweenPosition tp;
    private bool isPlayingReverse;
    private GameObject panelParent;

    void Awake()
    {
        if (tp == null)
        {
            tp = GetComponent<UITweenPosition>();
        }
		this.transform.localPosition = tp.from;

		panelParent = this.transform.parent.gameObject;
    }

    void OnEnable()
    {

		tp.from = new Vector3(0, 900f, 0);
        this.transform.localPosition = tp.from;

        showPopup();
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // The flag stops the popup from closing at once when it is enabled, since it also starts
        // out sitting at from.
        if (this.transform.localPosition == tp.from && isPlayingReverse == true)
        {
            isPlayingReverse = false;
            panelParent.SetActive(false);
        }
    }

    public void showPopup()
    {
        tp.Stop();
        tp.from = this.transform.localPosition;
        tp.to = Vector3.zero;
        tp.Play();
    }

    public void hidePopup()
    {
        // The tween is fetched here as well, so hiding still works if Awake has not set it.
        if (tp == null)
        {
            tp = GetComponent<UITweenPosition>();
        }
        tp.Stop();
        tp.from = new Vector3(0, 900f, 0);
        tp.to = this.transform.localPosition;
        tp.PlayReverse();
        isPlayingReverse = true;
    }
}
