/*
 * Keeps one team's data, loaded from a per-team file by Init, and answers queries about its
 * members' XP and best tournament finishes. Init must run before any other member, because each
 * one reads m_teamData. HackDoWhatServerWould merges a new tournament result and a member's XP
 * into the data, re-sorts the members and writes the file again only if something changed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Team
{
	private TeamData m_teamData;
	
	private static Team s_instance;
	public static Team Instance 
	{
		get 
		{
			if (s_instance == null)
			{
				s_instance = new Team();
			}
			return s_instance;
		}
	}
	
	
	private Team()
	{
		
	}

	/// <summary>
	/// Summed from the members on every read, separately from the stored m_teamData.XP.
	/// </summary>
	public int XP
	{
		get
		{
			int total = 0;
			foreach (TeamMember member in m_teamData.Members)
			{
				total += member.TeamXP;
			}
			return total;
		}
	}

	public TeamData GetTeam()
	{
		return m_teamData;
	}
	
	/// <summary>
	/// Returns -1 when the team has no result for the tournament.
	/// </summary>
	public int GetBestFinish(string tournamentId)
	{
		if (m_teamData.TeamCupResults.ContainsKey(tournamentId))
		{
			return m_teamData.TeamCupResults[tournamentId].BestFinish;
		}
		return -1;
	}

	public TournamentResults GetBestResult(string tournamentId)
	{
		if (m_teamData.TeamCupResults.ContainsKey(tournamentId))
		{
			return m_teamData.TeamCupResults[tournamentId];
		}
		return null;
	}

	public int GetAmountOfBests(string playerId)
	{
		int count = 0;
		foreach (TournamentResults result in m_teamData.TeamCupResults.Values)
		{
			if (result.PlayerId == playerId)
			{
				count++;
			}
		}
		return count;
	}
	
	/// <summary>
	/// When the file cannot be read, a team is built from GetTeamHack and saved at once, so later
	/// runs load it from the file.
	/// </summary>
	public void Init(string teamId)
	{
		m_teamData = ObjectReadWriter.ReadFile<TeamData>(StorageLocator.InternalDataPath() + "/Team_" + teamId + ".bytes");
		if (m_teamData == null)
		{
			DummyGenerateTeam(teamId);
			ObjectReadWriter.SerializeObject(m_teamData, StorageLocator.InternalDataPath() + "/Team_" + teamId + ".bytes");
		}
		HackGenerateTeamXP();
		
		SortMembers();
	}
	
	/// <summary>
	/// Orders members by TeamXP from highest to lowest.
	/// </summary>
	private void SortMembers()
	{
		m_teamData.Members.Sort(delegate(TeamMember x, TeamMember y) {
			if (x.TeamXP < y.TeamXP)
			{
				return 1;
			}
			else if (x.TeamXP > y.TeamXP)
			{
				return -1;
			}
			return 0;
		});
	}
	
	private void DummyGenerateTeam(string teamId)
	{
		m_teamData = new TeamData();
		m_teamData.TeamId = teamId;
		m_teamData.TeamName = teamId;
		List<PlayerData> team = GameController.Players.GetTeamHack(teamId);
		foreach (PlayerData member in team)
		{
			TeamMember mbr = new TeamMember();
			mbr.PlayerId = member.Id;
			mbr.PlayerName = member.Name;
			mbr.TeamXP = 0;
			mbr.Flag = member.Flag;
			m_teamData.Members.Add(mbr);
		}
	}
	
	/// <summary>
	/// Fills the stored XP from the members' TeamXP only when it is zero; a nonzero value is kept.
	/// </summary>
	private void HackGenerateTeamXP()
	{
		if (m_teamData.XP == 0)
		{
			foreach (TeamMember member in m_teamData.Members)
			{
				m_teamData.XP += member.TeamXP;
			}
		}
	}
	
	/// <summary>
	/// A lower BestFinish counts as better and replaces the stored one only when strictly lower:
	/// with 3 stored, a finish of 2 replaces it along with its PlayerId, while another 3 is
	/// ignored. The matching member's TeamXP is set to teamXP, not added to it.
	/// </summary>
	public void HackDoWhatServerWould(TournamentResults result, int teamXP)
	{
		TournamentResults teamResult;
		bool dirty = false;
		if (m_teamData.TeamCupResults.ContainsKey(result.TournamentId))
		{
			teamResult = m_teamData.TeamCupResults[result.TournamentId];
			if (teamResult.BestFinish > result.BestFinish)
			{
				teamResult.BestFinish = result.BestFinish;
				teamResult.PlayerId = result.PlayerId;
				dirty = true;
			}
		}
		else 
		{
			teamResult = new TournamentResults();
			teamResult.BestFinish = result.BestFinish;
			teamResult.PlayerId = result.PlayerId;
			teamResult.TournamentId = result.TournamentId;
			m_teamData.TeamCupResults.Add(teamResult.TournamentId, teamResult);
			dirty = true;
		}
		
		TeamMember member = m_teamData.Members.Find(x => x.PlayerId == result.PlayerId);
		if (member != null)
		{
			Debug.Log ("Refreshing my team XP in team member subview XP " + teamXP);
			member.TeamXP = teamXP;
			dirty = true;
		}
		
		if (dirty)
		{
			SortMembers();
			ObjectReadWriter.SerializeObject(m_teamData, StorageLocator.InternalDataPath() + "/Team_" + m_teamData.TeamId + ".bytes");
		}
	}
}
