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

	// The local point at fraction t (clamped to 0..1) of the polyline's length, measured as
	// iTween measures a path.
	public Vector3 GetPoint(float t)
	{
		return iTween.PointOnPath(points, t);
	}
}
