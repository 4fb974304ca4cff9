/*
 * Flies a hovering rigidbody that is pulled toward the world origin. Each FixedUpdate probes the
 * ground with raycasts in SmoothInfo and picks one of three modes (no ground, too high, or
 * hovering), which sets the orientation strength and applies hover, drag or slip forces.
 * ApplyControlForces runs last because it reads m_isHovering, m_slipVel and groundDistance, which
 * this step has just refreshed. Trigger volumes record where ResetOnTrack returns the body.
 */
using UnityEngine;

public class VehicleTest : Vehicle {

	public float MaxPullForce = 100;
	public float MaxPushForce = 200;

	public float MaxBoostVel = 100;
	public float MaxBoostForce = 100;

	public float ThrottleInput = 1f;

	public Transform HoverRayLocation;

	public float HoverDistance;
	public float MaxHoverDistance;

	public float SteerVel;
	public float SteerRestoreVel;
	public float DragForce;

	public float MaxSlipVel;
	public float MaxSlipForce;
	private float m_slipVel;

	public float OrientationSpring;
	public float OrientationDamping;

	public float DampingForce;

	public float BrakeInput;

	bool m_isHovering;

	private Vector3 m_initPos;
	private Quaternion m_initRot;

	private Vector3 m_freezeVel;
	private Vector3 m_freezeAngVel;
	
	static public VehicleTest Instance {
		get {
			// Null when the player vehicle is not a VehicleTest, because of the as cast.
			return GameController.RaceController.PlayerVehicle as VehicleTest;
		}
	}
	
	void Start() {
		m_initPos = this.transform.position;
		m_initRot = this.transform.rotation;
	}


	public override void Reset() {
		transform.position = m_initPos;
		transform.rotation = m_initRot;
		rigidbody.velocity = Vector3.zero;
		rigidbody.angularVelocity = Vector3.zero;

		Camera.main.transform.position = (m_initPos - 5 * transform.forward);
	}
	
	public float OffTrackDelay;
	private Transform m_latestTrackRestorePoint;

	void Update () {
	}
	
	private Vector3 GetDown() {
		return -transform.up;
	}
	
	// Post: false if hover cast didn't hit anything
	private bool SmoothInfo(out float distance, out Vector3 normal) {

		bool isValid = false;

		const int castLength = 100;

		// Early fire for at-edge-of-planet probing
		var raycast = new Ray(HoverRayLocation.position, GetDown()); 
		var earlyraycast = new Ray(HoverRayLocation.position, GetDown()); 
		RaycastHit hit = new RaycastHit();
		RaycastHit earlyhit = new RaycastHit();
		
		bool hasEarlyHit = Physics.Raycast(earlyraycast, out earlyhit, castLength);
		bool hasHit = Physics.Raycast(raycast, out hit, castLength);
		normal = 0.5f*(earlyhit.normal + hit.normal);

		// With both hits, distance and normal are averaged, so 3 and 5 give 4; groundDistance is
		// the height above hover height, so a hit at 3 with HoverDistance 2 gives 1.
		if (hasEarlyHit && hasHit) {
			distance = 0.5f*(earlyhit.distance + hit.distance);
			normal = 0.5f*(earlyhit.normal + hit.normal);

			Vehicle.groundDistance = hit.distance - HoverDistance;
			isValid = true;

			Shadow.gameObject.SetActive(true);
			Shadow.position = hit.point;
		}
		else if (hasHit) {
			distance = hit.distance;
			normal = hit.normal;

			Vehicle.groundDistance = hit.distance - HoverDistance;

			Shadow.gameObject.SetActive(true);
			Shadow.position = hit.point;

			isValid = true;
		}
		else if (hasEarlyHit) {
			distance = earlyhit.distance;
			normal = earlyhit.normal;

			Vehicle.groundDistance = earlyhit.distance - HoverDistance;

			Shadow.gameObject.SetActive(false);

			isValid = true;
		}
		else {
			// Don't do problem solving in here, any physics will do that for us.
			// Just set the variables

			Shadow.gameObject.SetActive(false);
			distance = castLength;
			normal = Vector3.up;
			isValid = false;
		}
		
		return isValid;
	}

	private void ResetOnTrack() {
		// m_latestTrackRestorePoint is null until some trigger has been entered, so this needs a
		// prior OnTriggerEnter.
		transform.position = m_latestTrackRestorePoint.position;
		transform.rotation = m_latestTrackRestorePoint.rotation;
		rigidbody.velocity = Vector3.zero;
		rigidbody.angularVelocity = Vector3.zero;
	}

	void FixedUpdate()
	{
		float distance;
		Vector3 normal;

		// Anti gravity
		var grav = 20*(-transform.position.normalized);
		// Fixed magnitude 20 toward the world origin, applied before any mode-dependent force.
		rigidbody.AddForce(grav);


		if (!SmoothInfo(out distance, out normal)) {
			m_isHovering = false;
			// In ground air or too high above ground, orient to goal 
			var goalNormal = transform.position.normalized;
			// Without ground, the goal up is the direction away from the origin with a weak factor
			// of 0.2; too high uses 0.5 and hovering uses 1.
			ApplyHoverOrientationForces(goalNormal, 0.2f);
			ApplyDrag();
			ApplyHighAirForces();
		}
		else if (distance > MaxHoverDistance) {
			m_isHovering = false;
			ApplyHoverOrientationForces(normal, 0.5f);
			ApplyDrag();
			ApplyHighAirForces();
		}
		else {
			m_isHovering = true;

			ApplyHoverOrientationForces(normal, 1f);
			ApplyHoverForce(distance);
		}


		ApplyControlForces();
	}

	private void ApplyDrag() {
		rigidbody.AddForce(-DragForce * transform.forward);
	}
	
	private float GetBoostForce(float vel) {
		// Below 40 the result is 2×MaxBoostForce; from 40 it falls linearly to 0 at MaxBoostVel,
		// so MaxBoostForce 100, MaxBoostVel 100 and speed 70 give 50, and past MaxBoostVel the
		// result is negative.
		if (vel < 40) {
			return 2 * MaxBoostForce;
		}
		return MaxBoostForce * (1 - (vel - 40) / (MaxBoostVel - 40));
	}

	private void ApplyControlForces() {
		if (ThrottleInput > 0) {
			if (m_isHovering) {
				// groundDistance is current because throttle acts only when hovering; with
				// HoverDistance 2 and MaxHoverDistance 6, ground at 4 gives 1-2/4=0.5, and below
				// hover height the factor exceeds 1.
				var factor = 1 - groundDistance / (MaxHoverDistance - HoverDistance);

				rigidbody.AddForce(ThrottleInput * factor * GetBoostForce(rigidbody.velocity.magnitude) * transform.forward);
			}
		}
		else if (BrakeInput > 0) {
			// Braking applies only when there is no throttle, and in the air it is a quarter as
			// strong.
			var brakeFactor = 0.25f;
			if (m_isHovering) {
				brakeFactor = 1f;
			}

			rigidbody.AddForce(-BrakeInput * 2 * brakeFactor * MaxBoostForce * transform.forward);
		}

		SteeringCommand steer = GameController.UI.Steer;
		if (steer.HasAllFlags(SteeringCommand.Left) ^ steer.HasAllFlags(SteeringCommand.Right)) {
			// Prevent input causing the vehicle to go backwards after every turn.
			// Use heuristic to see if the vehicle is pushing forwards relative to current slip
			// Turning more with the slip should be penalty
			// Turning against slip should turn faster
			float slipFactor = (m_slipVel / MaxSlipVel);
			float slipPenalty = 1;
			// Torque is 1.5 times stronger when slip passes ±0.2 and the steering has the matching
			// sign, right positive and left negative; slipFactor stays within -1..1 because
			// m_slipVel is clamped.
			if (slipFactor > 0.2f && steer.HasAllFlags(SteeringCommand.Right)) {
				slipPenalty = 1.5f;
			}
			else if (slipFactor < -0.2f && steer.HasAllFlags(SteeringCommand.Left)) {
				slipPenalty = 1.5f;
			}
			float directionModifier = steer.HasAllFlags(SteeringCommand.Left) ? -1 : 1;

			rigidbody.AddRelativeTorque(0, slipPenalty * directionModifier * SteerVel * Time.fixedDeltaTime, 0);
		}
		else {
			float slipFactor = (m_slipVel / MaxSlipVel);
			// Positive slip (sliding right) gives positive yaw, turning the nose toward the slide.
			rigidbody.AddRelativeTorque(0, slipFactor * SteerRestoreVel * Time.fixedDeltaTime, 0);
		}

	}
	
	private void ApplyHoverForce(float distance)
	{
		// Dot product to check verticality
		float vertComponent = Vector3.Dot(rigidbody.velocity, transform.up);

		// Spring this up and down oscillation. Equation is spring-damper system
		float delta = distance - HoverDistance; // Delta is positive if we are above Hover distance
		
		float maxForce = MaxPushForce;
		float dampingForce = DampingForce;

		if (delta < -0.6f * HoverDistance) {
			Debug.Log ("Bump1");
		}
		if (delta < -0.7f * HoverDistance) {
			Debug.Log ("Bump2");
		}
		if (delta < -0.8f * HoverDistance) {
			Debug.Log ("Bump3");
		}
		if (delta < -0.9f * HoverDistance) {
			var test = delta + 0.9f * HoverDistance;
			Debug.Log ("Bump " + test);
		}

		// Above hover height there is no damping, and the pull scales from 1 just above to 0 at
		// MaxHoverDistance; HoverDistance 2, MaxHoverDistance 6 and distance 3 give 0.75.
		if (delta > 0) {
			maxForce = MaxPullForce;

			var interpFactor = 1 - delta / (MaxHoverDistance - HoverDistance);
			var vertForce = -maxForce * interpFactor;
			rigidbody.AddForce(vertForce * transform.up, ForceMode.Force);
		}
		else {
			// At or below hover height a spring-damper pushes up; distance 1.5, HoverDistance 2
			// and MaxPushForce 200 give 100 minus damping.
			var vertForce = -maxForce * delta - dampingForce * vertComponent;
			rigidbody.AddForce(vertForce * transform.up, ForceMode.Force);
		}

		// Quick slip fix
		m_slipVel = Vector3.Dot(rigidbody.velocity, transform.right);
		m_slipVel = Mathf.Clamp(m_slipVel, -MaxSlipVel, MaxSlipVel);
		rigidbody.AddForce(-MaxSlipForce * m_slipVel * transform.right, ForceMode.Force);
	}

	private void ApplyHighAirForces() {

		m_slipVel = Vector3.Dot(rigidbody.velocity, transform.right);
		m_slipVel = Mathf.Clamp(m_slipVel, -MaxSlipVel, MaxSlipVel);
		
		rigidbody.AddForce(-0.3f * MaxSlipForce * m_slipVel * transform.right, ForceMode.Force);
	}
	
	private void ApplyHoverOrientationForces(Vector3 normal, float factor) {
		// A nonzero dot means the nose or side tilts against the normal; torques about local x and
		// z level it and are scaled by factor, while the damping is not scaled.
		var testForward = OrientationSpring * Vector3.Dot(transform.forward, normal);
		rigidbody.AddRelativeTorque(factor * testForward * Vector3.right, ForceMode.Force);

		var testRight = OrientationSpring * Vector3.Dot(transform.right, normal);
		rigidbody.AddRelativeTorque(-factor * testRight * Vector3.forward, ForceMode.Force);

		rigidbody.AddTorque(-OrientationDamping * rigidbody.angularVelocity, ForceMode.Force);
	}

	void OnCollisionEnter(Collision hit) {
		// Each contact step keeps 95% of the velocity, so ten steps in contact leave about 60%.
		rigidbody.velocity *= 0.95f;
	}

	void OnCollisionStay(Collision hit) {
		rigidbody.velocity *= 0.95f;
	}

	void OnTriggerEnter (Collider hit)
	{
		// Every trigger entered, of any kind, becomes the restore point.
		m_latestTrackRestorePoint = hit.transform;
	}

	public void Freeze() {
		m_freezeAngVel = rigidbody.angularVelocity;
		m_freezeVel = rigidbody.velocity;
		rigidbody.isKinematic = true;
	}

	public void UnFreeze() {
		// The body is made non-kinematic first so the assigned velocities take effect; it resumes
		// at 70% of its frozen motion, or stops if Freeze was never called.
		rigidbody.isKinematic = false;
		rigidbody.velocity = 0.7f * m_freezeVel;
		rigidbody.angularVelocity = 0.7f * m_freezeAngVel;
	}
}
