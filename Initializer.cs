using UnityEngine;
using System.Collections;

public class Initializer : MonoBehaviour {

	public OrbitFollow IntroCamera;
	public GhostCapture GhostCapture;
    public GhostPlayer GhostPlayer;

	public static bool EditorMode = false;
	
	/// <summary>
	/// Runs as a coroutine so that the work after the yield happens one frame after the server
	/// connection is started.
	/// </summary>
	IEnumerator Start () {
        // try to connect to server
        CloudStorage.Connect();

        // wait for server availability
        CloudStorage.Instance.ServerAvailabilityChanged += ConnectionStateChanged;

        // Waiting one frame gives other objects' Start methods time to run before GameController
        // is used.
        yield return null;

        AudioManager.PlayMusic("mainTheme", false); 
        
        GameController.RaceController.InitStuff(IntroCamera, GhostCapture, GhostPlayer);
        yield return GameController.Instance.Initialize();

        // force tracking things to server
        Tracking.ForceSubmit();

        // main menu setup
        GameController.UI.ChangeState(UIController.State.AppInit);
   }

    void ConnectionStateChanged(CloudStorage.ServerConnectionStatus connectionStatus)
    {
        // if we are back online, synchronize game parameters
        if (connectionStatus == CloudStorage.ServerConnectionStatus.Online)
        {
            //  request updates from server, handle them in callback
            CloudStorage.RequestHandle<GameParameters> request = CloudStorage.LoadGameParameters();
            // Parameters are fetched again each time the connection returns Online, not only at
            // startup.
            request.OnRequestComplete += ParametersReady;
        }
    }

    void ParametersReady(GameParameters data)
    {
        // On null data, the local planet and scoring values are kept as they are.
        if (data != null)
        {
            Debug.Log("Updating game parameters.");

            // update local planet database
            PlanetDatabase.Instance.Update(data.PlanetParameters);
            Scoring.Instance.Update(data.ScoringParameters);
        }
        else
        {
            Debug.Log("Could not fetch game parameters from server!");
        }
    }
}
