/*
 * Base provider that returns this object's world position, whatever point is queried.
 */
using UnityEngine;

public class CoM : MonoBehaviour {
	public virtual Vector3 GetCoM (Vector3 pos)
	{
		return transform.position;
	}
}
