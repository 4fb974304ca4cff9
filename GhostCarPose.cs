/*
 * Holds a ghost car pose decoded from capture frames whose values are integers scaled by
 * PrecisionFactor. Key frames replace the pose, while diff frames add a position offset and
 * multiply in a rotation, so frames must be applied in recorded order starting from a key frame.
 */
using UnityEngine;

public class GhostCarPose {
    
    public Vector3 Position;
	public Quaternion Rotation;

	public Vector3 ShadowPosition;
	public Quaternion ShadowRotation;

	public int PrecisionFactor = 100;

	public GhostCarPose(Vector3 pos, Quaternion rot, Vector3 shadowPos, Quaternion shadowRot)
	{
		Position = pos;
		Rotation = rot;

		ShadowPosition = shadowPos;
		ShadowRotation = shadowRot;
	}

	public GhostCarPose(GhostCarPose copy)
	{
		Position = copy.Position;
		Rotation = copy.Rotation;

		ShadowPosition = copy.ShadowPosition;
		ShadowRotation = copy.ShadowRotation;
		
		PrecisionFactor = copy.PrecisionFactor;
	}
	
	public GhostCarPose(GhostCaptureFrame frame, int precisionFactor)
	{
		// Set before decoding because RestorePrecision divides by it; otherwise the default of 100
		// would be used.
		PrecisionFactor = precisionFactor;

		Position = RestorePrecision(frame.Position);
		Rotation = RestorePrecision(frame.Rotation);
	}

	public void Assign(GhostCarPose assign)
	{
		Position = assign.Position;
		Rotation = assign.Rotation;

		// Shadow position and rotation are not copied, so they keep their own values.
		PrecisionFactor = assign.PrecisionFactor;
	}
	
	public void SetFrame(GhostCaptureFrame frame)
	{
		Position = RestorePrecision(frame.Position);
		Rotation = RestorePrecision(frame.Rotation);
	}
	
	// apply either full or diff frame
	public void Apply(GhostCaptureFrame frame)
	{
		if (frame.IsKeyframe)
		{
			SetFrame(frame); 
		}
		else
		{
			ApplyDiff(frame);
		}
	}

	public void ApplyDiff(GhostCaptureFrame diff)
	{
		Position += RestorePrecision(diff.Position);
		// Right-multiplying matches a diff recorded as Inverse(previous) * current, which gives
		// back the current rotation.
		Rotation *= RestorePrecision(diff.Rotation);
	}

	Vector3 RestorePrecision(Vector3 input)
	{
		// position is in centimeters
		return input / PrecisionFactor;
	}

	Quaternion RestorePrecision(Quaternion input)
	{
		Quaternion output = input;

		// Each component is divided on its own and the result is not renormalized: with a factor
		// of 100, a stored 71 becomes 0.71.
		output.x = output.x / PrecisionFactor;
		output.y = output.y / PrecisionFactor;
		output.z = output.z / PrecisionFactor;
		output.w = output.w / PrecisionFactor;

		return output;
	}
}
