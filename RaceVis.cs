/// <summary>
/// Defines race events, race outcomes and server response codes as enums, each starting at zero.
/// </summary>
public enum RaceEvent
{
    Invalid,
    SoftHit,
    HardHit,
    BreakingHit,
    TurboOn,
    TurboOff,
}
public enum RaceResult
{
    Finished,
    Crashed,
    Aborted,
}
public enum ResponseCode
{
    /// <summary>
    /// ERROR is zero, so an unset ResponseCode reads as ERROR.
    /// </summary>
    ERROR,
    OK,
    GO_OFFLINE_OLD_CLIENT,
    GO_OFFLINE_BUSY,
    NEW_VERSION_AVAILABLE,
    OK_HANDSHAKE,
}
