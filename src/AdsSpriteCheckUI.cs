using UnityEngine;

public class AdsSpriteCheckUI : MonoBehaviour
{

	private AdsSprite adsSprite;
	public RectTransform panel;
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    void OnEnable()
    {
        if (adsSprite == null)
        {
            adsSprite = GetComponent<AdsSprite>();
        }

        // Drops the panel's top edge by the ad height less 10, so a 100-high ad gives an offset of
        // -90.
        panel.offsetMax = new Vector2(0, -adsSprite.GetComponent<RectTransform>().sizeDelta.y + 10);
    }
}
