/*
 * Adds a PieChartMesh at start and draws four random values, then redraws with new values each
 * time the "a" key is pressed.
 */
using UnityEngine;
using UnityEngine.UI;

public class PieChartMeshController : MonoBehaviour
{
	PieChartMesh mPieChart;
	float[] mData;

	// Use this for initialization
	void Start () 
	{
			mPieChart = gameObject.AddComponent<PieChartMesh>();
			if(mPieChart != null)
			{
				mPieChart.Init(mData, 100, 0.0f, 100.0f, null);
				mData = GenerateRandomValues(4);
				mPieChart.Draw(mData);
			}
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(Input.GetKeyDown("a"))
		{
			mData = GenerateRandomValues(4);
			mPieChart.Draw(mData);
		}
	}
	
	float[] GenerateRandomValues( int length )
	{
		float[] results = new float[length];
		for (int i = 0; i < length; ++i)
		{
			// The float overload of Random.Range is used, so each slice value falls anywhere from
			// 0 to 100.
			results[i] = Random.Range(0,100f);
		}
		
		return results;
	}
}
