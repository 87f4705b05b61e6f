using UnityEngine;

public class StarLightRotation : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
    void Update()
    {
        // Spins about Z at 30 degrees per second, scaled by frame time.
        transform.Rotate(new Vector3(0,0,30)*Time.deltaTime);
    }
}
