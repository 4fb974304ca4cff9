using UnityEngine;

public class Booster : MonoBehaviour {

	public float boostPower;

    private Engine racer;

    /// <summary>
    /// Any collider triggers this, not only the player. The tagged player's Engine is looked up
    /// once and cached.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (racer == null)
        {
            racer = GameObject.FindWithTag("Player").GetComponent<Engine>();
        }

        if (racer != null)
        {   
            racer.environmentForce = transform.forward * boostPower;
        }
    }

    /// <summary>
    /// Leaving clears the whole force.
    /// </summary>
    private void OnTriggerExit(Collider other)
    {
        if (racer != null)
        {
            racer.environmentForce = Vector3.zero;
        }
    }
}
