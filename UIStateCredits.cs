/*
 * Credits screen with buttons for the privacy policy, going back and a developer shortcut to
 * play-mode selection, and a label with the protocol version. Back returns Home when online and to
 * the offline welcome screen otherwise.
 */
using UnityEngine;

public class UIStateCredits : IUIStateBehaviour {
    public PRButton PrivacyButton;
    public PRButton BackButton;
    public PRButton DevButton;
    public ScoreHeader ScoreHeader;
    public UILabel VersionNumber;

    public override void Init() {
        PrivacyButton.ButtonClicked += PrivacyClicked;
        BackButton.ButtonClicked += BackClicked;
        DevButton.ButtonClicked += DevButtonClicked;
    }

    void PrivacyClicked() {
        Application.OpenURL(ExternalUrl.PRIVACY_POLICY_URL);
    }

    void BackClicked() {
        // The connection flag is read at click time, so a click after losing connection goes to
        // the offline screen.
        if (GameController.RaceController.IsOnline) {
            GameController.UI.ChangeState(UIController.State.Home);
        } else {
            GameController.UI.ChangeState(UIController.State.OfflineWelcome);
        }
    }

    private void DevButtonClicked() {
        GameController.UI.ChangeState(UIController.State.SelectPlayMode);
    }

    public override void Activate() {
        gameObject.SetActive(true);
        ScoreHeader.Hide();
        VersionNumber.text = Version.PROTOCOL;
    }

    public override void Deactivate() {
        gameObject.SetActive(false);
    }

    public override void Back() {
        BackClicked();
    }

    public override void ConnectionStateChanged(bool isOnline) {
        if (!isOnline) {
            // Going offline changes state directly here, without entering the home planet or
            // resetting the race.
            GameController.UI.ChangeState(UIController.State.OfflineWelcome);
        }
    }

}
