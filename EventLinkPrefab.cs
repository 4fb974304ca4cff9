/*
 * Stretches a solid or dotted line sprite between two local points, using a fixed thickness for
 * each style.
 */
using UnityEngine;

public class EventLinkPrefab : MonoBehaviour 
{
	public UISprite DottedLine;
	public UISprite SolidLine;
	
	public void SetData(bool isSolid, Vector3 start, Vector3 end)
	{
		SolidLine.gameObject.SetActive(isSolid);
		DottedLine.gameObject.SetActive(!isSolid);
		
		float diff = (end-start).magnitude;
		if(isSolid)
		{
			SolidLine.SetDimensions((int)diff, 19);
		}
		else
		{
			DottedLine.SetDimensions((int)diff, 3);
		}
		// Vector3.Angle is unsigned (0–180), so the rotation is negated when the end lies below
		// the start; a down-right line at 45° becomes -45°.
		transform.localPosition = 0.5f * (start + end);
		Vector3 to = Vector3.forward * Vector3.Angle(Vector3.right, end - start);
		if(end.y < start.y)
		{
			to *= -1f;
		}
		transform.localEulerAngles = to;
	}
}
