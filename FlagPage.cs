/*
 * Fills a grid with flag tiles and forwards any tile's selection through its own Selected event.
 */
using UnityEngine;
using System.Collections.Generic;

public class FlagPage : MonoBehaviour 
{
	public delegate void OnSelected(FlagDelegate flag);
	
	public GameObject FlagPrefab;
	public UIGrid FlagGrid;
	
	private List<GameObject> m_flags;
	
	public OnSelected Selected;
	
	public void SetData(List<string> flags)
	{
		m_flags = new List<GameObject>();
		foreach(string flag in flags)
		{
			GameObject instance = NGUITools.AddChild(FlagGrid.gameObject, FlagPrefab);
			instance.GetComponent<FlagDelegate>().SetData(flag);
			instance.GetComponent<FlagDelegate>().Selected += FlagSelected;
			// The tile matching the career's current flag is selected at once, so a listener must
			// be attached to Selected before SetData to hear it.
			if(GameController.RaceController.Career.Flag == flag)
			{
				instance.GetComponent<FlagDelegate>().Select();
			}
			m_flags.Add(instance);
		}
	}
	
	private void FlagSelected(FlagDelegate sender)
	{
		if(Selected != null)
		{
			Selected(sender);
		}
	}
}
