/*
 * Turns collisions into SoftHit, HardHit and BreakingHit events for listeners and AudioManager.
 * Each collision with an object not on layer 10 tries a soft hit at once and starts a delayed
 * hard-hit check. A 0.5 second flag for each kind blocks repeats. Hard hits are counted, and from
 * the third one on, each hard hit also breaks the vehicle.
 */
using UnityEngine;
using System.Collections;

public class VehicleEvents : MonoBehaviour {
	
	private const int BREAKING_THRESHOLD = 2;

	public delegate void OnVehicleEvent(RaceEvent e);
	public event OnVehicleEvent VehicleEventHandler;

	public bool NoDamage;
	public float HardHitThreshold = 12;
	
	public ParticleSystem HitEffect;
	public ParticleSystem BrokenEffect;

	/// <summary>
	/// Write-only; setting it only raises TurboOn or TurboOff to listeners.
	/// </summary>
	public bool TurboState {
		set {
			if (VehicleEventHandler  != null) {
				VehicleEventHandler(value ? RaceEvent.TurboOn : RaceEvent.TurboOff);
			}
		}
	}

	public int DamageAmount {
		get {
			return m_hardCollisions;
		}
	}

	/// <summary>
	/// Read as the velocity before impact; this class never writes it.
	/// </summary>
	public Vector3 PreviousVelocity;
	private int m_hardCollisions = 0;
	
	private bool m_softHitFilter;
	private bool m_hardHitFilter;

	void OnCollisionEnter(Collision collision) {
		// Only the first contact point is used.
		var contact = collision.contacts[0];
		m_lastContact = contact;

		// Hacked in code for planet
		if (collision.gameObject.layer != 10) {
			//  Big hit collision
			if (!IsFiltered(RaceEvent.HardHit)) {
				var c = new CollisionInfo();
				c.Position = m_lastContact.point;
				c.Normal = m_lastContact.normal;
				c.InitialVel = PreviousVelocity;

				// The filter is set before the check, so even an impact too soft to count blocks
				// further hard-hit checks for 0.5 seconds.
				SetFilter(RaceEvent.HardHit);
				StartCoroutine(OnImpulse(c));
			}

			TakeSoftHit();
		}
	}

	private class CollisionInfo {
		public Vector3 Position;
		public Vector3 Normal;
		public Vector3 InitialVel;
	}

	private IEnumerator OnImpulse(CollisionInfo collision) {
		// Three frames pass so that the physics response has changed the velocity before it is
		// compared.
		yield return null;
		yield return null;
		yield return null;

		// A drop from 30 to 10 along one axis gives 20, which is a hard hit if
		// Scoring.GetHardHitThreshold returns less than that.
		var delta = collision.InitialVel - rigidbody.velocity;

		if (delta.magnitude > Scoring.GetHardHitThreshold()) {
			TakeHardHit(collision);

			// m_hardCollisions > 2 first holds on the third hard hit and stays true afterward, so
			// each later hard hit breaks again.
			if (m_hardCollisions > BREAKING_THRESHOLD) {
				TakeBreakingHit();
			}
		}
	}

	private void TakeSoftHit() {
		if (!IsFiltered(RaceEvent.SoftHit)) {
			SetFilter(RaceEvent.SoftHit);
			AudioManager.HandleRaceEvent(RaceEvent.SoftHit);

			if (VehicleEventHandler != null) {
				VehicleEventHandler(RaceEvent.SoftHit);
			}
		}
	}

	private ContactPoint m_lastContact;
	private void TakeHardHit(CollisionInfo collision) {
		m_hardCollisions++;

		var t = HitEffect.transform;
		t.position = collision.Position;
		t.forward = collision.Normal;
		HitEffect.Play();

		if (VehicleEventHandler != null) {
			VehicleEventHandler(RaceEvent.HardHit);
		}
	}

	private void TakeBreakingHit() {
		// Requires an Engine component on the same GameObject; VehicleUp sets the up axis of the
		// broken effect.
		Engine engine = GetComponent<Engine>();
		var n = engine.VehicleUp();
		BrokenEffect.transform.up = n;
		BrokenEffect.Play();
		AudioManager.HandleRaceEvent(RaceEvent.BreakingHit);

		if (VehicleEventHandler != null) {
			VehicleEventHandler(RaceEvent.BreakingHit);
		}
	}

	private bool IsFiltered(RaceEvent raceEvent) {
		// Invalid always counts as filtered.
		return (m_hardHitFilter && raceEvent == RaceEvent.HardHit)
			|| (m_softHitFilter && raceEvent == RaceEvent.SoftHit)
				|| raceEvent == RaceEvent.Invalid;
	}

	private void SetFilter(RaceEvent raceEvent) {
		switch (raceEvent) {
		case RaceEvent.SoftHit:
			m_softHitFilter = true;
			StartCoroutine(SoftHitFilterOff());
			break;
		case RaceEvent.HardHit:
			m_hardHitFilter = true;
			StartCoroutine(HardHitFilterOff());
			break;
		default:
			Debug.Log("No handler for race event " + raceEvent);
			break;
		}
	}

	private IEnumerator SoftHitFilterOff() {
		// WaitForSeconds uses scaled time, so a reduced Time.timeScale lengthens the filter.
		yield return new WaitForSeconds(0.5f);
		m_softHitFilter = false;
	}

	private IEnumerator HardHitFilterOff() {
		yield return new WaitForSeconds(0.5f);
		m_hardHitFilter = false;
	}
}
