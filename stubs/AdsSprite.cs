// Stand-in for the ad banner component: a plain object whose RectTransform has the banner's size.
// No ad is loaded or shown.
using UnityEngine;

public class AdsSprite : MonoBehaviour
{
}
