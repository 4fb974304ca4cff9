using UnityEngine;

/// <summary>
/// Strings are built once in the static constructor. PROTOCOL is "2.229", PROTOCOL_A is {2, 229}
/// and CLIENT is "0.0.1".
/// </summary>
public static class Version
{
    // major change -> update this
    const int MAJOR = 2;
    /// <summary>
    /// Bumping MINOR changes both PROTOCOL and PROTOCOL_A.
    /// </summary>
    const int MINOR = 229;

    public static readonly string PROTOCOL;

    /// <summary>
    /// client version should be maintained only if there is major changes in client binary
    /// now client version is for debugging since we are publishing only once in while
    /// </summary>
    public static readonly string CLIENT;

    public static readonly int[] PROTOCOL_A;

    const int m_clientVersionX = 0;
    const int m_clientVersionY = 0;
    const int m_clientVersionZ = 1;

    static Version()
    {
        PROTOCOL = MAJOR + "." + MINOR;
        PROTOCOL_A = new int[] { MAJOR, MINOR };

        CLIENT = m_clientVersionX + "." + m_clientVersionY + "." + m_clientVersionZ;
    }
}
