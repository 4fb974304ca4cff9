/*
 * Lets IUIState implementations be Unity components; subclasses must supply every state and
 * connectivity handler.
 */
using UnityEngine;

public abstract class IUIStateBehaviour : MonoBehaviour, IUIState
{
    public abstract void Activate();
    public abstract void Deactivate();
    public abstract void Back();
    public abstract void Init();
    public abstract void ConnectionStateChanged(bool isOnline);
}
