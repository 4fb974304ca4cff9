using UnityEngine;

public class Booster : MonoBehaviour {

	public float boostPower;

    private Engine racer;

    /// <summary>
    /// Only the player's own colliders boost it; others pass through. The tagged player's Engine
    /// is looked up once and cached.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (racer == null)
        {
            racer = GameObject.FindWithTag("Player").GetComponent<Engine>();
        }

        if (racer != null && other.GetComponentInParent<Engine>() == racer)
        {   
            racer.environmentForce = transform.forward * boostPower;
        }
    }

    /// <summary>
    /// The player leaving clears the whole force.
    /// </summary>
    private void OnTriggerExit(Collider other)
    {
        if (racer != null && other.GetComponentInParent<Engine>() == racer)
        {
            racer.environmentForce = Vector3.zero;
        }
    }
}
