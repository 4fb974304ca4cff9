/// <summary>
/// Addresses the game opens outside itself; these are placeholders.
/// </summary>
public static class ExternalUrl
{
    public const string FACEBOOK_PAGE = "https://www.example.com/facebook";
    public const string TWITTER_PAGE = "https://www.example.com/twitter";
    public const string MORE_APPS = "https://www.example.com/apps";
    public const string MAGIC_URL = "https://www.example.com/download";
    public const string PRIVACY_POLICY_URL = "https://www.example.com/privacy";
}
