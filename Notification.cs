/*
 * Holds one event notice: a Types tag saying what happened and an untyped payload. Both are set
 * only by the constructor and exposed read-only, so a consumer must cast Data according to Type.
 */
using UnityEngine;

public class Notification {
    public enum Types {
        RaceWon,
		RaceDNF,
        Checkpoint,
        Reward,
        Finished,
        LevelUp,
        CareerNodeUnlocked,
        CreditsRefill,
        CreditsAdded
    }

    private Types m_type;
    private object m_data;


    public Notification(Types type, object data) {
        m_type = type;
        m_data = data;
    }

    public Types Type {
        get { return m_type;}
    }
    public object Data {
        get { return m_data;}
    }
}
