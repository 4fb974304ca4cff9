/*
 * Detects the player entering a checkpoint trigger and reports it through the CheckpointTrigger
 * delegate, together with a sub-step time correction. SetCheckpointTriggerState, called by whoever
 * handles that delegate, swaps the Untriggered and Triggered objects and starts or resets the
 * effect.
 */
using UnityEngine;

public class Checkpoint : MonoBehaviour {

		public delegate void OnCheckpointTrigger (Checkpoint sender, float timeFix);

		public int CheckpointId;

		private bool m_triggered;

		private float m_triggerTime;

		// call when player collides with the checkpoint
		public OnCheckpointTrigger CheckpointTrigger;

		public GameObject Untriggered;

		public GameObject Triggered;

		public CheckpointTriggerEffect Effect;

		private void Start() {
				if(Untriggered != null) {
					Untriggered.SetActive(true);
				}

				if(Triggered != null) {
					Triggered.SetActive(false);
				}
		}

		public void SetCheckpointTriggerState(bool newState) {
			m_triggered = newState;
			if(m_triggered) {
				Effect.Launch();
				AudioManager.PlaySfx("checkpoint", true, -1);
			} else {
				Effect.Reset();
			}

			Untriggered.SetActive(!m_triggered);
			Triggered.SetActive(m_triggered);
		}

		public void OnTriggerEnter(Collider hit) {

			// Repeat or non-player hits still notify the listener, with zero correction, but only
			// when more than 10 real seconds have passed since the last accepted player hit.
			if((m_triggered || hit.gameObject.tag != "Player")) {
				if(Time.realtimeSinceStartup - m_triggerTime > 10.0f) {
					if(this.CheckpointTrigger != null) {
						CheckpointTrigger(this, 0.0f);
					}
				}

				return;
			}
			m_triggerTime = Time.realtimeSinceStartup;

			float timeFix = 0.0f;
			float velocity = 0.0f;
			if(hit.transform.parent != null && hit.transform.parent.rigidbody != null) {
				velocity = Vector3.Dot(hit.transform.parent.rigidbody.velocity, transform.forward);
			}

			// Worked example: a forward speed of 50, an offset of -6.5 along forward and a
			// fixedDeltaTime of 0.02 give a distance of 7 - 6.5 - 1.0 = -0.5, which yields a
			// timeFix of 0.01.
			float distanceToCheckpointCenter = 7.0f;
			if(velocity < 0.0f) {
				distanceToCheckpointCenter -= Vector3.Dot(hit.transform.position - transform.position, transform.forward);
			}
			else {
				distanceToCheckpointCenter += Vector3.Dot(hit.transform.position - transform.position, transform.forward);
			}

			velocity = Mathf.Abs(velocity);
			distanceToCheckpointCenter -= velocity * Time.fixedDeltaTime;

			// At speeds of 10 or below, the correction stays at zero.
			if(velocity > 10.0f) {
				timeFix = Mathf.Abs(distanceToCheckpointCenter / velocity);
			}

			// Any correction longer than one physics step is dropped.
			if(timeFix > Time.fixedDeltaTime) {
				timeFix = 0.0f;
			}

			if(CheckpointTrigger != null) {
				CheckpointTrigger(this, timeFix);
			}
		}

}
