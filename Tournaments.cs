/*
 * Loads the career cup graph once from a bundled resource, through a lazily created singleton, and
 * answers lookups on its nodes. At construction it records, for each race id, the leftmost node
 * that lists it, so callers can ask whether a node introduces new tracks. Save games are
 * per-player, per-tournament files under the internal data path.
 */
using UnityEngine;
using System.Collections.Generic;

public class Tournaments {
    TeamCupData m_data;
    //saves the first node in where each race appears, so the track image can be displayed in the node
    Dictionary<string, TournamentParameters> m_firstAppearance;
    List<TournamentParameters> m_newStuffInNode;

    /// <summary>
    /// Deserializing must come before CollectNewStuffInfo, which reads CareerCupEvents from m_data.
    /// </summary>
    private Tournaments() {
        TextAsset data = Resources.Load<TextAsset>("PreInstalledData/CareerCup");
        m_data = ObjectReadWriter.DeserializeObject<TeamCupData>(data.bytes);
        CollectNewStuffInfo();
    }

    public Dictionary<string, TournamentParameters> CareerCupEvents { get { return m_data.CupEvents; } }
    public List<CareerMapDecoration> MapDecorations { get { return m_data.MapDecorations; } }

    static Tournaments s_instance;
    public static Tournaments Instance {
        get {
            if (s_instance == null) {
                s_instance = new Tournaments();
            }
            return s_instance;
        }
    }

    private void CollectNewStuffInfo() {
        //find all the races in the career
        m_firstAppearance = new Dictionary<string, TournamentParameters>();
        foreach (TournamentParameters node in CareerCupEvents.Values) {
            foreach (string id in node.RaceIds) {
                if (m_firstAppearance.ContainsKey(id)) {
                    //the stored node is farther to the right
                    if (m_firstAppearance[id].PositionInGraph.X > node.PositionInGraph.X) {
                        m_firstAppearance[id] = node;
                    }
                }
                else {
                    m_firstAppearance.Add(id, node);
                }
            }
        }
    }

    public bool NodeHasNewTracks(TournamentParameters node) {
        // ContainsValue scans every recorded race id, so the cost grows with the number of
        // distinct races.
        return m_firstAppearance.ContainsValue(node);
    }

    public bool IsNewTrackInNode(RaceParameters race, TournamentParameters node) {
        string id = race.Id;
        // The object casts force a reference comparison, so only the exact node instance recorded
        // for the race counts.
        if (m_firstAppearance.ContainsKey(id) && (object)m_firstAppearance[id] == (object)node) {
            return true;
        }
        return false;
    }

    public TournamentParameters GetRoot() {
        // Key "1" is taken as the root; if it is absent the dictionary indexer throws.
        return m_data.CupEvents["1"];
    }

    public TournamentParameters GetTournament(string id) {
        // Matches on each node's Id rather than the dictionary key, by linear scan, and returns
        // null when nothing matches.
        foreach (TournamentParameters data in m_data.CupEvents.Values) {
            if (data.Id == id) {
                return data;
            }
        }
        return null;
    }

    public TournamentParameters GetTournamentWithCareerIndex(string index) {
        // A null index and an unknown index both fall back to "1", but only the unknown case logs
        // a warning.
        if (index == null) {
            index = "1";
        }
        if (!m_data.CupEvents.ContainsKey(index)) {
            Debug.LogWarning("Career node ID missing " + index);
            index = "1";
        }
        return m_data.CupEvents[index];
    }

    public TournamentData GetSaveGame(string playerId, string tournamentId) {
        // For player "p7" and tournament "3" the file is Save_p7_3.bytes.
        return ObjectReadWriter.ReadFile<TournamentData>(StorageLocator.InternalDataPath() + "/Save_" + playerId + "_" + tournamentId + ".bytes");
    }

    public void DiscardSaveGame(string playerId, string tournamentId) {
        ObjectReadWriter.DeleteFile(StorageLocator.InternalDataPath() + "/Save_" + playerId + "_" + tournamentId + ".bytes");
    }

    private void InitWithServerData() {
    }
}
