/// <summary>
/// A UI state as UIController drives it: shown, hidden, told of the back key and of the server
/// connection.
/// </summary>
public interface IUIState
{
    void Activate();
    void Deactivate();
    void Back();
    void ConnectionStateChanged(bool isOnline);
}
