using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The UI root's registry of screens: it hands each state object to UIController and initialises
/// it once, as the level wakes, with every screen starting hidden. It also passes the device's
/// back key on to the UI.
/// </summary>
public class UIStateRegistry : MonoBehaviour
{
    [Serializable]
    public class StateObject
    {
        public UIController.State State;
        public IUIStateBehaviour Behaviour;
    }

    public List<StateObject> States;

    void Awake()
    {
        foreach (StateObject s in States)
        {
            UIController.Instance.SetStateObject(s.State, s.Behaviour);
            s.Behaviour.Init();
            s.Behaviour.gameObject.SetActive(false);
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
            GameController.UI.Back();
    }
}
