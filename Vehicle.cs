/*
 * Base component for vehicles that holds shared tuning and state fields, with empty virtual Reset,
 * TriggerBoost and Shutdown for subclasses to override.
 */
using UnityEngine;

public class Vehicle : MonoBehaviour {

	public Transform CameraTarget;
	public Transform CameraPosTarget;
	public Transform Planet;
	public Transform Shadow;

	protected Rigidbody Ground;
	/// <summary>
	/// Static, so one value is shared by every vehicle instance.
	/// </summary>
	public static float groundDistance;

	public float Speed;
	public float TopSpeed;

	public float TurboFill;
	public float TurboState;

	public float BoostDuration;
	public float BoostState;
	public float BoostFillDuration;
	public bool BoostAvailable;
	public bool IsBoosting;
	public float BoostPowerFactor;

	void OnDestroy() {
		// The Shadow and Ground objects are destroyed along with the vehicle.
		if (Shadow != null) {
			Destroy(Shadow.gameObject);
		}

		if (Ground != null) {
			Destroy(Ground.gameObject);
		}
	}

	public virtual void Reset() {
	}

	public virtual void TriggerBoost() {
	}

	public virtual void Shutdown() {
	}

}
