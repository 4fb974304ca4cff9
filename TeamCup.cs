/*
 * Holds the cup's tournament parameters in a lazily created singleton, read from TeamCup.bytes
 * when it is first used; if the read returns null, a new TeamCupData is created and saved at once.
 */
using System.Collections.Generic;
using UnityEngine;

public class TeamCup 
{
	private TeamCupData m_data;
	
	private static TeamCup s_instance;
	public static TeamCup Instance 
	{
		get 
		{
			if (s_instance == null)
			{
				s_instance = new TeamCup();
			}
			return s_instance;
		}
	}
	
	private TeamCup()
	{
		m_data = ObjectReadWriter.ReadFile<TeamCupData>(StorageLocator.InternalDataPath() + "/TeamCup.bytes");
		if (m_data == null)
		{
			m_data = new TeamCupData();
			DummyInit();
			ObjectReadWriter.SerializeObject(m_data, StorageLocator.InternalDataPath() + "/TeamCup.bytes");
		}
	}
	
	public Dictionary<string, TournamentParameters> CupEvents
	{
		get {return m_data.CupEvents;}
	}
	
	/// <summary>
	/// Uses the dictionary indexer, so an unknown id throws KeyNotFoundException instead of
	/// returning null.
	/// </summary>
	public TournamentParameters GetTournament(string id)
	{
		return m_data.CupEvents[id];
	}
	
	private void DummyInit()
	{
		
	}
}
