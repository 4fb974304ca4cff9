/// <summary>
/// Plain holder pairing a race identifier with a ranking number.
/// </summary>
public class BestTimeRanking {

    public string RaceId;
    
    public int Ranking;
}
