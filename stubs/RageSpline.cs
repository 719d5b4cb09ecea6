// Stand-in for RageSpline (a spline shape component) and its RageCurve: the curve is the polyline
// of the control points the host sets (repeat the first point at the end to close a loop).
using UnityEngine;

public class RageSpline : MonoBehaviour
{
	public RageCurve spline = new RageCurve();
}

public class RageCurve
{
	public Vector3[] points;

	// The local point at fraction t (clamped to 0..1) of the polyline's length.
	public Vector3 GetPoint(float t)
	{
		float total = 0f;
		for (int i = 1; i < points.Length; i++)
			total += Vector3.Distance(points[i - 1], points[i]);

		float left = Mathf.Clamp01(t) * total;
		for (int i = 1; i < points.Length; i++)
		{
			float segment = Vector3.Distance(points[i - 1], points[i]);
			if (segment > 0f && left <= segment)
				return Vector3.Lerp(points[i - 1], points[i], left / segment);
			left -= segment;
		}
		return points[points.Length - 1];
	}
}
