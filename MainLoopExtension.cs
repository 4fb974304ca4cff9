/// <summary>
/// Work that MainLoopHelper runs on the main thread once every frame while it is attached.
/// </summary>
public interface MainLoopExtension
{
    void Update();
}
