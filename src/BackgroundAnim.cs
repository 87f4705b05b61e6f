/*
 * Zooms a background rectangle between a rest pose and a target pose by running a position tween
 * and a size tween together. Start forces a fixed size and position and records them as the rest
 * values. SwitchView(false) returns to that rest pose, and SwitchView(true) moves to targetPos and
 * targetHeight.
 */
using UnityEngine;

public class BackgroundAnim : MonoBehaviour {

    public float initPos;
    public float targetPos;
    public float initHeight;
    public float targetHeight;

    private RectTransform rect;
    private UITweenPosition tp;
    private UITweenSize ts;

    void Start()
    {
        rect = GetComponent<RectTransform>();
        rect.anchorMin = rect.anchorMax = new Vector2(0.5f, 0.5f);
        rect.sizeDelta = new Vector2(10000, 800);        // fakesize
        rect.anchoredPosition = new Vector2(0,400);   // fake position

        // Recorded after the forced values, so initPos becomes 400 and initHeight 800, replacing
        // whatever the inspector held.
        initPos = rect.anchoredPosition.y;
        initHeight = rect.sizeDelta.y;

        tp = GetComponent<UITweenPosition>();
        ts = GetComponent<UITweenSize>();
    }
    void Update() { }



    public void SwitchView(bool goZoom)
    {
        // Stopping first lets a new switch begin from wherever an unfinished tween left the
        // rectangle.
        tp.Stop();
        ts.Stop();

        if (goZoom)
        {
            tp.from = rect.anchoredPosition3D;
            tp.to = new Vector3(0, targetPos, 0);
            tp.Play();

            ts.from = new Vector3(rect.sizeDelta.x, rect.sizeDelta.y, 0);
            ts.to = new Vector3(rect.sizeDelta.x, targetHeight, 0);
            ts.Play();
        }
        else
        {
            tp.from = new Vector3(0, initPos, 0);
            tp.to = rect.anchoredPosition3D;
            tp.PlayReverse();

            ts.from = new Vector3(rect.sizeDelta.x, initHeight, 0);
            ts.to = new Vector3(rect.sizeDelta.x, rect.sizeDelta.y, 0);
            ts.PlayReverse();
        }
    }
}
