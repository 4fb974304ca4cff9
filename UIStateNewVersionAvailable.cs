/*
 * Tells the player that a new version exists. Update opens an external URL, back switches to quit
 * game, and going offline switches to the offline welcome state.
 */
using UnityEngine;

public class UIStateNewVersionAvailable : IUIStateBehaviour
{
	public PRButton UpdateButton;
	
	public override void Init ()
	{
		UpdateButton.ButtonClicked += UpdateButtonClicked;
	}
	
	void UpdateButtonClicked()
	{
		Application.OpenURL(ExternalUrl.MAGIC_URL);
	}
	
	public override void Activate()
	{
		gameObject.SetActive(true);
        // Activation also tells cloud storage to stop reconnecting.
        CloudStorage.Instance.StopReconnect();
	}
	
	public override void Deactivate()
	{
		gameObject.SetActive(false);
	}
	
	public override void Back()
	{
		GameController.UI.ChangeState(UIController.State.QuitGame);
	}
	
	public override void ConnectionStateChanged(bool isOnline)
	{
		if(!isOnline){
			GameController.UI.ChangeState(UIController.State.OfflineWelcome);
		}
	}
}
