/*
 * Keeps a lazily created, shared lookup of player data by id and serves single players, random
 * players and team members from it. The constructor fills the lookup from the built-in arrays, so
 * every query reads those entries.
 */
using UnityEngine;
using System.Collections.Generic;

public class Players {
	private Dictionary<string,PlayerData> m_model;
	private static Players s_instance;
	
	private string[] DUMMYNAMES = new string[]{"Orvo Kallistin", "Doru Hyginus", "Behrouz Diodoros", "Erhard Cassius", "Severino Mikhayhu", "Marek Farai", "Aarni Vuorikumpu", "Lal Teodors", "Tuukka Routamaa", "Antinanco Souta", "Ikenna Marianus", "Cyril Sawyer", "Levent Archibald", "Avtandil Gopal", "Áed Jacob", "Knud Tuor", "Isidoros Faas", "Nabil Chernobog", "Feidlimid Anton", "Yanick Lukas", "Damodara Meurig", "Ansgar Jaakkima", "Lanzo Kudret", "Giraldo Davor", "Basilio Colin", "Guadalupe Aslan", "Filip Chizoba", "An Timoteo", "Dakarai Willi", "Nikon Osama", "Tristan Herodes", "Beowulf Zurab", "Danilo Viên", "Brodie Solon", "Lir Stamen", "Awotwi Cyrus"};
	private string[] DUMMYFLAGS = new string[]{"fi", "se", "ca", "bg", "de", "es", "fi", "it", "fi", "jp", "kr", "uk", "us", "us", "us", "se", "se", "se", "uk", "uk", "uk", "uk", "us", "us", "de", "de", "ru", "ru", "de", "ru", "yu", "tr", "ro", "nl", "no", "ca"};
	private string[] DUMMYTEAMS = new string[]{"Shockwave Chuckers","Retro Bandits","Nunchuk Stingers"};
	
	private Players()
	{
		m_model = new Dictionary<string, PlayerData>();
		InitWithDummyData();
	}
	
	public static Players Instance {
		get {
			if (s_instance == null)
				s_instance = new Players();
			return s_instance;
		}
	}
	
	public PlayerData GetRandomPlayer()
	{
		// With integers, Random.Range excludes the upper bound, so index runs from 0 to count
		// minus one and the loop reaches it. When the lookup is empty the loop never runs, and
		// null is returned after the error log.
		int index = Random.Range(0, m_model.Values.Count);
		int i = 0;
		foreach(PlayerData d in m_model.Values)
		{
			if(i == index)
			    return d;
			i++;
		}
		Debug.LogError("Kernel Panic");
		return null;
	}
	
	public PlayerData GetPlayerData(string id)
	{
		if(m_model.ContainsKey(id))
			return m_model[id];
		return null;
	}
	
	public List<PlayerData> GetTeamHack(string teamId)
	{
		List<PlayerData> list = new List<PlayerData>();
		foreach(PlayerData d in m_model.Values)
		{
			// Plain string match on TeamId; an unknown team gives an empty list.
			if(d.TeamId == teamId)
				list.Add(d);
		}
		return list;
	}
	
	
	private void InitWithServerData()
	{
	}
	
	private void InitWithDummyData()
	{
		for(int i = 0; i<DUMMYNAMES.GetLength(0); i++)
		{
			PlayerData d = new PlayerData();
			d.Id = DUMMYNAMES[i];
			d.Name = DUMMYNAMES[i];
			// DUMMYFLAGS must be at least as long as DUMMYNAMES, or this index throws.
			d.Flag = DUMMYFLAGS[i];
			// Teams are dealt in turn: entries 0, 3 and 6 get the first team, and entries 1, 4 and
			// 7 get the second.
			d.TeamId = DUMMYTEAMS[i % 3];
			// The name also serves as the id, so a repeated name would make Add throw.
			m_model.Add(d.Id, d);
		}
	}
}
