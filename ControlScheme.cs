/*
 * Turns touches on on-screen buttons into steering flags and boost requests each frame. Every
 * touch is raycast from the UI camera to find the UI collider under it. Left and Right add their
 * flags, so two fingers on both buttons set both. Each boost button calls TriggerBoost on every
 * frame it is touched.
 */
using UnityEngine;

public class ControlScheme : MonoBehaviour
{
    public Camera UICamera;

    public GameObject Left;
    public GameObject Right;
    public GameObject BoostLeft;
    public GameObject BoostRight;

    public float ThrottleWhileSteering;

    private void Update()
    {
        UpdateTouchControlsWheel();
    }

    private void UpdateKeyboardControls()
    {
    }

    private void UpdateKeyboardControlsWheel()
    {
        // Reset first, as in the touch path; GetKeyDown below boosts once per press, not on every
        // held frame.
        GameController.UI.Steer = SteeringCommand.None;

        if (Input.GetKey(KeyCode.LeftArrow))
            GameController.UI.Steer |= SteeringCommand.Left;
        if (Input.GetKey(KeyCode.RightArrow))
            GameController.UI.Steer |= SteeringCommand.Right;
        if (Input.GetKeyDown(KeyCode.Space))
            GameController.RaceController.PlayerVehicle.TriggerBoost();
    }

    private void UpdateTouchControls()
    {
    }

    private void UpdateTouchControlsWheel()
    {
        int touchCount = Input.touchCount;

        // Cleared every frame, so steering stops as soon as no touch rests on a steering button.
        GameController.UI.Steer = SteeringCommand.None;

        //Steering.
        for (int i = 0; i < touchCount; i++)
        {
            GameObject touchedButton = FindButton(Input.touches[i].position);

            if (touchedButton == Left) GameController.UI.Steer |= SteeringCommand.Left;
            if (touchedButton == Right) GameController.UI.Steer |= SteeringCommand.Right;
            if (touchedButton == BoostLeft) GameController.RaceController.PlayerVehicle.TriggerBoost();
            if (touchedButton == BoostRight) GameController.RaceController.PlayerVehicle.TriggerBoost();
        }
    }

    private GameObject FindButton(Vector2 position)
    {
        Ray touchRay = UICamera.ScreenPointToRay(position);
        RaycastHit hit;

        GameObject touchedButton = null;
        // Hits only colliders on the UI layer within 100 units. With no hit it returns null, which
        // matches no assigned button.
        if (Physics.Raycast(touchRay, out hit, 100, Layers.UI))
        {
            touchedButton = hit.collider.gameObject;
        }

        return touchedButton;
    }
}
