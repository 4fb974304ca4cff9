/// <summary>
/// Reads the current flag ID string by calling a static getCurrent method on a Java class through
/// Unity's Android bridge, and disposes the class handle afterwards.
/// </summary>
public static class FlagID
{
   public static string Current
    {
        get
        {
            using (var flagId = new UnityEngine.AndroidJavaClass("com.viimagames.utilities.FlagID"))
            {
                return flagId.CallStatic<string>("getCurrent");
            }
        }
    }
}
