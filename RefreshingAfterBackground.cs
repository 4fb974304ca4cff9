using UnityEngine;

/**
 * This is a transient object that exists while awaiting a response after app was put in the background.
 * When we come back and all is well, it will self destruct and our curtain call will fall, hooray!
 */
public class RefreshingAfterBackground : MonoBehaviour
{
    /// <summary>
    /// Polls every frame and removes the whole overlay, its parent, as soon as the career is no
    /// longer refreshing.
    /// </summary>
    void Update()
    {
        if (GameController.Career.CareerState != Career.CareerConnectionState.Refreshing)
        {
            Debug.Log("Self destruct NOW");
            Destroy(transform.parent.gameObject);
        }
    }

    /**
    * Just a placeholder for debug
    */
    void OnClick()
    {
        Debug.Log("Hold your horses. Refreshing...");
    }
}
