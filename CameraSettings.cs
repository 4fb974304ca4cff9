/*
 * Flips the race intro camera between chase and orbit mode on each button click. It sets the
 * button icon from the mode read back, once at start and after each flip.
 */
using UnityEngine;

public class CameraSettings : MonoBehaviour
{
    public PRButton CameraToggle;

    public string ChaseIcon;
    public string OrbitIcon;

    private void Start()
    {
        CameraToggle.ButtonClicked += CameraToggleClicked;
        RefreshCameraIcon();
    }

    private void CameraToggleClicked()
    {
        GameController.RaceController.IntroCamera.IsChaseMode = !GameController.RaceController.IntroCamera.IsChaseMode;
        RefreshCameraIcon();
    }

    private void RefreshCameraIcon()
    {
        if (GameController.RaceController.IntroCamera.IsChaseMode)
            CameraToggle.ChangeIcon(ChaseIcon);
        else
            CameraToggle.ChangeIcon(OrbitIcon);
    }
}
