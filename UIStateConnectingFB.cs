/*
 * Waiting screen shown while a Facebook connection is attempted. Activate subscribes to the
 * career's connected event and to the connect-failed callback; success logs a tracking event and
 * opens Home, failure returns to the previous UI state, and Deactivate removes both handlers.
 */
using UnityEngine;

public class UIStateConnectingFB : IUIStateBehaviour {

    public override void Init() {
        // nothing to do
    }

    public override void Activate() {
        gameObject.SetActive(true);
        var raceController = GameController.RaceController;
        // Removing before adding keeps one subscription when the state is activated again without
        // an intervening Deactivate.
        raceController.Career.FacebookConnected -= ConnectedToFacebook;
        raceController.Career.FacebookConnected += ConnectedToFacebook;

        CaldetorFB.Init();
        CaldetorFB.UnregisterOnFbConnectFailed(ConnectFailed);
        CaldetorFB.RegisterOnFbConnectFailed(ConnectFailed);
        if (GetComponent<MenuCameraAnimator>() != null) {
            GetComponent<MenuCameraAnimator>().TriggerAnimation(null, true);
        }
    }

    void ConnectFailed() {
        GameController.UI.ToPreviousState();
    }

    void ConnectedToFacebook() {
        Tracking.GameEvent(Tracking.GameEvents.FBConnected);
        GameController.UI.ChangeState(UIController.State.Home);
    }

    public override void Deactivate() {
        GameController.RaceController.Career.FacebookConnected -= ConnectedToFacebook;
        CaldetorFB.UnregisterOnFbConnectFailed(ConnectFailed);
        gameObject.SetActive(false);
    }

    public override void Back() {
        // Back does nothing here, so the screen stays until success or failure.
        Debug.Log("No canceling");
    }

    public override void ConnectionStateChanged(bool isOnline) {
        if (!isOnline) {
            GameController.RaceController.EnterHomePlanet(UIController.State.OfflineWelcome);
        }
    }
}
