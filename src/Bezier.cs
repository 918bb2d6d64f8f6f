using UnityEngine;

/// <summary>
/// Cubic Bezier curve from p0 to p3. The two middle arguments are handle offsets: the first control
/// point is p0 + h0, the second p3 + h1.
/// </summary>
public class Bezier
{
	private Vector3 _p0;
	private Vector3 _p1;
	private Vector3 _p2;
	private Vector3 _p3;

	public Bezier(Vector3 p0, Vector3 h0, Vector3 h1, Vector3 p3)
	{
		_p0 = p0;
		_p1 = p0 + h0;
		_p2 = p3 + h1;
		_p3 = p3;
	}

	/// <summary>
	/// t runs from 0 (p0) to 1 (p3).
	/// </summary>
	public Vector3 GetPointAtTime(float t)
	{
		float u = 1 - t;
		return u * u * u * _p0 + 3 * u * u * t * _p1 + 3 * u * t * t * _p2 + t * t * t * _p3;
	}
}
