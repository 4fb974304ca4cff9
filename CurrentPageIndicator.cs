/*
 * Keeps a row of page indicators in step with a SnapGrid. Start subscribes to its Snapped event
 * and also runs the handler once for the initial page. Each call highlights only the indicator
 * whose index equals the current page.
 */
using UnityEngine;
using System.Collections.Generic;

public class CurrentPageIndicator : MonoBehaviour 
{
	public GameObject PageIndicatorPrefab;
	public SnapGrid PageSnapper;
	public UIGrid Grid;
	
	private List<GameObject> m_pageIndicators;
	
	void Start()
	{
		PageSnapper.Snapped += PageChanged;
		PageChanged(PageSnapper.CurrentPage, PageSnapper.TotalPages);
	}
	
	private void PageChanged(int current, int total)
	{
		// Indicators are created only on the first call, so a later change in the total page count
		// is not reflected.
		if(m_pageIndicators == null)
		{
			SpawnPageIndicators(total);
		}
		
		Highlight(current);
	}
	
	private void SpawnPageIndicators(int amount)
	{
		m_pageIndicators = new List<GameObject>();
		
		for(int i=0; i<amount; i++)
		{
			GameObject instance = NGUITools.AddChild(Grid.gameObject, PageIndicatorPrefab);
			m_pageIndicators.Add(instance);
		}
		
		Grid.Reposition();
	}
	
	private void Highlight(int page)
	{
		for(int i=0; i<m_pageIndicators.Count; i++)
		{
			m_pageIndicators[i].GetComponent<PageIndicator>().Highlight(i == page);
		}
	}
}
