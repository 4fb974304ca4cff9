/*
 * Opens an external page through the platform's URL handler when one of three buttons is clicked.
 * Each button is wired in Start to its own URL constant.
 */
using UnityEngine;

public class ExternalLinks : MonoBehaviour 
{
	public PRButton FacebookButton;
	public PRButton TwitterButton;
	public PRButton ValrerexButton;
	
	private void Start () 
	{
		FacebookButton.ButtonClicked += FacebookClicked;
		TwitterButton.ButtonClicked += TwitterClicked;
		ValrerexButton.ButtonClicked += ValrerexClicked;
	}
	
	private void FacebookClicked()
	{
		Application.OpenURL(ExternalUrl.FACEBOOK_PAGE);
	}

	private void ValrerexClicked()
	{
		Application.OpenURL(ExternalUrl.MORE_APPS);
	}
	
	private void TwitterClicked()
	{
		Application.OpenURL(ExternalUrl.TWITTER_PAGE);
	}
}
