/*
 * Snaps a point onto an origin-centred XY circle of Radius.
 */
using UnityEngine;

public class CoMDoughnut : CoM {
	public float Radius;

	public override Vector3 GetCoM (Vector3 pos)
	{
		pos.z = 0;
		return Radius * pos.normalized;
	}
}
