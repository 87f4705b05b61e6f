// Stand-in for the pie-chart mesh renderer: nothing is drawn, it keeps what it is given.
using UnityEngine;

public class PieChartMesh : MonoBehaviour
{
	public float[] data;
	public int segments;
	public float startAngle;
	public float endAngle;

	public void Init(float[] values, int segmentCount, float start, float end, Color[] colors)
	{
		data = values;
		segments = segmentCount;
		startAngle = start;
		endAngle = end;
	}

	public void Draw(float[] values)
	{
		data = values;
	}
}
