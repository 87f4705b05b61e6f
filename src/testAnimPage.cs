/*
 * Drives a page-turn effect each frame by deriving three rotations from this Image's fill amount.
 */
using UnityEngine;
using UnityEngine.UI;

public class testAnimPage : MonoBehaviour 
{
	private Image thisMask;
	public Image otherMask;
	public Image page;
	public RectTransform child;

	public float rotateZ;
	public float maskRotateZ;
	public float childRotateZ;
	
	void Start () 
	{
		thisMask = GetComponent<Image>();
	}
	
	void Update ()
	{
		// Fill 0 gives page 360, other mask 360 and child -90; fill 1 gives page 180, mask 270 and
		// child 0.
		rotateZ = 360 - thisMask.fillAmount * 180;
		maskRotateZ = 360 - thisMask.fillAmount * 90;
		childRotateZ =  270 - maskRotateZ;
		
		otherMask.rectTransform.eulerAngles = new Vector3(0, 0, maskRotateZ);
		child.eulerAngles = new Vector3(0, 0, childRotateZ);
		page.rectTransform.eulerAngles = new Vector3(0, 0, rotateZ);
	}
}
