using System.Collections.Generic;

/// <summary>
/// The game parameters the server hands out. A list the server left empty is null, so the local
/// planets are kept.
/// </summary>
public class GameParameters
{
    public List<PlanetParameters> PlanetParameters;
    public ScoringParameters ScoringParameters;
}
