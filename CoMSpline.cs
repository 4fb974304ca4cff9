/*
 * Returns the spline point nearest a position, searching near the previously found parameter after
 * the first call.
 */
using UnityEngine;

public class CoMSpline : CoM {
	public Spline Spline;
	private float m_previousU = -1;
	public override Vector3 GetCoM (Vector3 pos)
	{
		// A value of -1 means no search has run yet, so the full 0 to 1 range is searched.
		if(m_previousU == -1)
		{
			m_previousU = Spline.GetClosestPointParam(pos, 5, 0, 1, 0.01f);
		}
		else {
			m_previousU = Spline.GetClosestPointParam(pos, 2, m_previousU - 0.1f, m_previousU + 0.1f, 0.01f);
		}
		return Spline.GetPositionOnSpline(m_previousU);
	}
}
