/*
 * Fills a grid with one shop entry per item on the page and relays each entry's purchase selection
 * through its own Selected event.
 */
using UnityEngine;
using System.Collections.Generic;

public class IAPPageDelegate : MonoBehaviour 
{
	public delegate void OnSelected(IAPItemDelegate flag);
	
	public GameObject IAPItemPrefab;
	public UIGrid ItemGrid;
	
	private List<GameObject> m_items;
	
	public OnSelected Selected;
	
	public void SetData(List<IAPItem> itemsOnPage)
	{
		m_items = new List<GameObject>();
		foreach(IAPItem item in itemsOnPage)
		{
			GameObject instance = NGUITools.AddChild(ItemGrid.gameObject, IAPItemPrefab);
			// The entry is filled before the selection hook is attached, and unlike FlagPage
			// nothing is preselected, so no selection fires during setup.
			instance.GetComponent<IAPItemDelegate>().SetData(item);
			instance.GetComponent<IAPItemDelegate>().Selected += ItemSelected;
			m_items.Add(instance);
		}
	}
	
	private void ItemSelected(IAPItemDelegate sender)
	{
		if(Selected != null)
		{
			Selected(sender);
		}
	}
}
