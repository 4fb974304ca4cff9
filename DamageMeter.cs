/*
 * Lights damage indicators one by one as the player vehicle reports hard hits. Enabling the
 * component hides them all again and resets the count.
 */
using UnityEngine;
using System.Collections.Generic;

public class DamageMeter : MonoBehaviour 
{
	public List<GameObject> DamageIndicators;
	
	private int m_damageAmount;
	
	private void Start()
	{
		GameController.RaceController.RaceStarted += RaceStarted;
	}
	
	private void Update() 
	{
	
	}
	
	private void RaceStarted()
	{
		GameController.RaceController.PlayerVehicle.GetComponent<VehicleEvents>().VehicleEventHandler += DamageMeter_VehicleEventHandler;
	}
	
	private void OnEnable()
	{
		foreach(GameObject go in DamageIndicators)
		{
			go.SetActive(false);
		}
		
		m_damageAmount = 0;
	}
	
	private void DamageMeter_VehicleEventHandler(RaceEvent e)
	{
		// Once every indicator is lit, further hits are ignored, which also keeps the loop index
		// inside the list.
		if(m_damageAmount >= DamageIndicators.Count)
			return;
		
		if(e == RaceEvent.HardHit)
		{
			m_damageAmount++;
			for(int i=0; i<m_damageAmount; i++)
			{
				DamageIndicators[i].SetActive(true);
			}
		}
	}
}
