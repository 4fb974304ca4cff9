/*
 * A quit confirmation: OK closes the application, while Dismiss or Back returns to the previous
 * state.
 */
using UnityEngine;

public class UIStateQuit : IUIStateBehaviour {
	public PRButton OkButton;
	public PRButton DismissButton;
	public ScoreHeader ScoreHeader;
	
	public override void Init()
	{
		OkButton.ButtonClicked += OkClicked;
		DismissButton.ButtonClicked += DismissClicked;
	}
	
	private void OkClicked()
	{
		// Application.Quit has no effect in the Unity editor.
		Application.Quit();
	}
	
	private void DismissClicked()
	{
		GameController.UI.ToPreviousState();
	}
	
	public override void Activate()
	{
		gameObject.SetActive(true);
		ScoreHeader.Hide();
	}
	
	public override void Deactivate()
	{
		gameObject.SetActive(false);
	}
	
	public override void Back()
	{
		DismissClicked();
	}
	
	public override void ConnectionStateChanged(bool isOnline)
	{
		if(isOnline == false)
		{
			GameController.RaceController.MasterRaceReset();
			GameController.RaceController.EnterHomePlanet(UIController.State.OfflineWelcome);		
		}
	}
}
