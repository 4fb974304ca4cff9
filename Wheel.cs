/*
 * Turns this object toward the rotateLeft or rotateRight pose while the global steer command asks
 * for it, and back to its starting pose otherwise. Each change of state restarts an eased Slerp
 * from the current rotation, with steer as progress growing by rotateStep or returnStep every
 * physics step. It also sets the engine particle emission to 0 while turning and 50 while
 * returning. A command with all WaitCommand bits set counts as no steering.
 */
using UnityEngine;


public class Wheel : MonoBehaviour {

	public float rotateStep;
	public float returnStep;
	public float rotateEasing;
	public float returnEasing;

	public Transform rotateLeft;
	public Transform rotateRight;

	public ParticleSystem EngineEffect;
	
	public float Steer;
	
	public enum Steering
	{
		Return = 0,
		Left = 1,
		Right = 2,
	}
	
	private Quaternion targetRotation;
	private Quaternion selectedRotation;
	private Quaternion originalRotation;
	private Quaternion startRotation;
	private float steer = 0;	// Only used when turning. Buildup of steering.
	public Steering steeringState = Steering.Return;

	/// <summary>
	/// Snaps to identity, not to originalRotation, and clears the shared steer command.
	/// </summary>
	public void Reset()
	{
		transform.localRotation = Quaternion.identity;

        GameController.UI.Steer = SteeringCommand.None;
	}
	
	void Start()
	{
		originalRotation = transform.localRotation;
		targetRotation = originalRotation;
		startRotation = originalRotation;
	}

	/// <summary>
	/// Return easing e·s² + (1−e)·s reaches 1 at s = 1. Turning uses 1 − 1/(x³ + x + 1) with x =
	/// rotateEasing·steer, which starts at 0 and only nears 1; x = 1 gives 2/3. Slerp clamps
	/// progress above 1.
	/// </summary>
	void FixedUpdate()
	{
		// Determine latest rotation
		transform.localRotation = Quaternion.Slerp(startRotation, targetRotation, steeringState == Steering.Return ? (returnEasing*steer*steer + (1.0f-returnEasing)*steer) : (-1.0f/(rotateEasing*steer*rotateEasing*steer*rotateEasing*steer+rotateEasing*steer+1.0f)+1.0f));

		// Determine steering state
		Steering newSteer = Steering.Return;

        SteeringCommand command = GameController.UI.Steer;
        if ((command & SteeringCommand.WaitCommand) != SteeringCommand.WaitCommand)
        {
            // Right wins when both direction bits are set.
            if ((command & SteeringCommand.Right) > 0)
                newSteer = Steering.Right;
            else if((command & SteeringCommand.Left) > 0)
                newSteer = Steering.Left;
        }

		// Set new steering state. Also make this happen only one time per state change.
		// Finally, it is also necessary to store the current place in the lerp.
		switch (newSteer)
		{
		case Steering.Left:
			if(steeringState != Steering.Left)
			{
				targetRotation = rotateLeft.localRotation;
                // Starting from the current rotation keeps the motion continuous when the state
                // changes mid-swing.
                startRotation = transform.localRotation;
				EngineEffect.emissionRate = 0;
				steer = 0.0f;
				steeringState = newSteer;
			}
			break;
		case Steering.Right:
			if(steeringState != Steering.Right)
			{
				targetRotation = rotateRight.localRotation;
                startRotation = transform.localRotation;
				EngineEffect.emissionRate = 0;
				steer = 0.0f;
				steeringState = newSteer;
			}
			break;
		case Steering.Return:
			if(steeringState != Steering.Return)
			{
				targetRotation = originalRotation;
                startRotation = transform.localRotation;
				EngineEffect.emissionRate = 50;
				steer = 0.0f;
				steeringState = newSteer;
			}
			break;
		default:
			break;
		}

		// Progress is added after the rotation is applied, so the first step after a change still
		// uses 0.
		steer += steeringState == Steering.Return ? returnStep : rotateStep;

	}
	
}
