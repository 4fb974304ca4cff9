/*
 * Lets the player edit their nickname and open flag selection. Activate fills the input from the
 * career. Saving stores a non-empty name in the career, saves it and then returns to Home, and
 * Back goes through the same path.
 */
using UnityEngine;

public class UIStatePlayerProfile : IUIStateBehaviour
{
	public UIInput NickInput;
	
	public PRButton SaveButton;
	public PRButton FlagSelectButton;
	
	public override void Init ()
	{
		SaveButton.ButtonClicked += SaveClicked;
		FlagSelectButton.ButtonClicked += FlagSelectClicked;
		// Input is passed through NickNameTools.ValidateInput as it is typed.
		NickInput.onValidate += NickNameTools.ValidateInput;
	}

	private void SaveClicked()
	{
		// An empty field keeps the stored name, but the screen still returns Home.
		if (NickInput.value.Length > 0)
		{
			GameController.RaceController.Career.PlayerName = NickInput.value;
			GameController.RaceController.Career.Save();
		}

		GameController.UI.ChangeState(UIController.State.Home);
	}

	public void NameChanged()
	{		
		// UIInput.current is the input that raised the event being handled.
		if (UIInput.current.value.Length > 0)
		{
			GameController.RaceController.Career.PlayerName = UIInput.current.value;
			GameController.RaceController.Career.Save();
		}
	}
	
	private void FlagSelectClicked()
	{
		GameController.UI.ChangeState(UIController.State.FlagSelection);
	}
	
	public override void Activate()
	{
        RaceController r = GameController.RaceController;
		gameObject.SetActive(true);
		
		// Both the placeholder and the editable value start as the current career name.
		NickInput.defaultText = r.Career.PlayerName;
		NickInput.value = r.Career.PlayerName;
		
		FlagSelectButton.ChangeIcon(r.Career.Flag);
	}

	public override void Deactivate()
	{
		gameObject.SetActive(false);
	}

	public override void Back()
	{
		SaveClicked ();
	}
	
	public override void ConnectionStateChanged(bool isOnline)
	{
		if(isOnline == false)
		{
			GameController.UI.ChangeState(UIController.State.OfflineWelcome);
		}
	}
}
