/// <summary>
/// Pairs a friend's data with a career node id.
/// </summary>
public class FriendProgress
{
    public FriendFbData Data = null;
    public string CareerNodeId = null;
}
