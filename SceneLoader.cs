/*
 * Loads planet and track scenes asynchronously and remembers, for each slot key, which scene URL
 * is in place so that unchanged scenes are skipped. A race request stores the pending URLs and the
 * next UI state and switches the UI to Loading. If the planet or track changed, a camera look-up
 * animation plays before anything loads, and the planet always loads before the track. Each load
 * becomes a task whose async operation one coroutine polls every frame, running the task's
 * callback once the operation is done. The static SceneLoading, PlanetLoaded and TrackLoaded
 * delegates report progress, and every static member works through the instance set in Awake.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SceneLoader : MonoBehaviour {

	public delegate void OnSceneLoading();
	public static OnSceneLoading SceneLoading;

	public delegate void OnPlanetLoaded();
	public static OnPlanetLoaded PlanetLoaded;

	public delegate void OnTrackLoaded();
	public static OnTrackLoaded TrackLoaded;

	/// <summary>
	/// Returns the state stored by the most recent string-URL Load call.
	/// </summary>
	public static UIController.State NextState{get{ return instance.m_pendingNextState; }}

	private static SceneLoader instance;


	private List<LoadTask> tasks;

	class LoadTask
	{
		public System.Action callback;
		public AsyncOperation ao;
	}

	private bool tracking;
	/// <summary>
	/// Maps a slot key such as "Planet" or "Track" to the scene URL last requested for it; entries
	/// are added before loading finishes.
	/// </summary>
	private Dictionary<string, string> m_loadedScenes;
	private string m_pendingTrackUrl;
	private string m_pendingPlanetUrl;
	private UIController.State m_pendingNextState;


	void Awake(){
		instance = this;
	}

	// Use this for initialization
	void Start () {
		tasks = new List<LoadTask>();
		m_loadedScenes = new Dictionary<string, string>();
	} 
	
	public static void Unload(string name){
		if(instance.m_loadedScenes.ContainsKey(name)){
			var c = GameObject.Find(name);
			if(c != null){
				Destroy(c);
			}
			instance.m_loadedScenes.Remove(name);
		}
	}

	public static void LoadHome(){
		LoadHome(UIController.State.Home);
	}

	public static void LoadHome(UIController.State stateAfterLoad){
		var race = GameController.Races.GetFeaturedRace();
		Load(race, stateAfterLoad);
	}

	public static void Load(RaceParameters race, UIController.State stateAfterLoad, bool forceLoad = false){
		if(SceneLoading != null){
			SceneLoading();
		}

		var planet = GameController.PlanetDatabase.GetPlanet(race.PlanetId);
		var track = GameController.PlanetDatabase.GetTrack(race.TrackId);
		Load(planet.ResourceUrl, track.ResourceUrl, stateAfterLoad, forceLoad);
	}

	public static void Load(string planet, string track, UIController.State stateAfterLoad, bool forceLoad = false){
		instance.m_pendingTrackUrl = track;
		instance.m_pendingPlanetUrl = planet;
		instance.m_pendingNextState = stateAfterLoad;
		
		GameController.UI.ChangeState(UIController.State.Loading) ;
		
		// forceLoad removes the planet entry and its root object, so NeedsLoading reports true
		// even when the URL is the same.
		if(forceLoad && instance.m_loadedScenes.ContainsKey("Planet")){
			var c = GameObject.Find("Planet");
			if(c != null){
				Destroy(c);
			}
			instance.m_loadedScenes.Remove("Planet");
		}

		// A planet change takes priority and the track follows from PlanetLoadComplete. If nothing
		// changed, TrackLoaded fires at once and nothing loads.
		if(NeedsLoading("Planet", planet)){      
			instance.GetComponent<MenuCameraAnimator>().AnimatedLookUp(instance.ReadyToLoadPlanet);
		}
		else if(NeedsLoading("Track", track)){
			instance.GetComponent<MenuCameraAnimator>().AnimatedLookUp(instance.ReadyToLoadTrack);
		}
		else{
			instance.TrackLoadComplete();
		}
	}
	
	private void ReadyToLoadPlanet(){
		// Dropping the track entry makes LoadTrack load the track again after the planet, even
		// when the URL is the same.
		m_loadedScenes.Remove("Track");
		Load(m_pendingPlanetUrl, instance.PlanetLoadComplete, "Planet", false);
	}
	
	private void ReadyToLoadTrack(){
		LoadTrack(instance.m_pendingTrackUrl, instance.TrackLoadComplete);
	}

	/// <summary>
	/// Example: with "Track" stored as "A", NeedsLoading("Track", "A") is false, while any other
	/// URL or a missing key gives true.
	/// </summary>
	private static bool NeedsLoading(string key, string url){
		if(instance.m_loadedScenes.ContainsKey(key) && instance.m_loadedScenes[key] == url){
			return false;
		}
		else{
			return true;
		}
	}
	
	private void TrackLoadComplete(){
		if(TrackLoaded != null){
			TrackLoaded();
		}
	}
	
	private void PlanetLoadComplete(){
		if(PlanetLoaded != null){
			PlanetLoaded();
		}
		ReadyToLoadTrack();
	}
	
	
	public static bool LoadTrack(string url, System.Action callback){
		// The same URL runs the callback at once and returns false. A different URL first destroys
		// every Track object found, and the new track is then loaded additively.
		if(instance.m_loadedScenes.ContainsKey("Track")){
			if(instance.m_loadedScenes["Track"] == url){
				callback();
				return false;
			}
			else{
				var preTrackList = GameObject.FindObjectsOfType<Track>();
				if(preTrackList != null){
					if(preTrackList.GetLength(0) > 1){
						Debug.Log("TOO MANY TRACKS LOADED " + url + " " + preTrackList.GetLength(0));
					}
					foreach(var t in preTrackList){
						Destroy(t.gameObject);
					}
				}

			}
			
			instance.m_loadedScenes.Remove("Track");
		}
		instance.m_loadedScenes.Add("Track", url);
		var lt = new LoadTask();
		lt.ao = Application.LoadLevelAdditiveAsync(url);
		lt.callback = callback;
		instance.tasks.Add(lt);	
		instance.StartTracking();
		
		return true;
	}


	public static bool Load(string url, System.Action callback, string name, bool additive){
		// The "Track" key is never skipped here, so it always reloads. Any other key reuses a
		// matching URL; otherwise the object named after the key is destroyed.
		if(instance.m_loadedScenes.ContainsKey(name)){
			if(name != "Track" && instance.m_loadedScenes[name] == url){
				callback();
				return false;
			}
			if(name == "Track"){
				var preTrackList = GameObject.FindObjectsOfType<Track>();
				if(preTrackList != null){
					if(preTrackList.GetLength(0) > 1){
						Debug.Log("TOO MANY TRACKS LOADED " + url + " " + preTrackList.GetLength(0));
					}
					foreach(var t in preTrackList){
						Debug.Log("Destroy track " + t.TrackId);
						Destroy(t.gameObject);
					}

				}

			}
			else{
				var c = GameObject.Find(name);
				if(c != null){
					Destroy(c);
				}
			}
			
			instance.m_loadedScenes.Remove(name);
		}

		// The URL is recorded before the operation finishes, so a repeat request made in the
		// meantime counts as already loaded and its callback runs immediately.
		instance.m_loadedScenes.Add(name, url);
	
		
		var lt = new LoadTask();
		
        if(additive){
			lt.ao = Application.LoadLevelAdditiveAsync(url);
		}
		else{
			lt.ao = Application.LoadLevelAsync(url);
        }
		lt.callback = callback;
		
		instance.tasks.Add(lt);
		
		instance.StartTracking();

		return true;
	}

	
	private void StartTracking(){
		// Only one tracking coroutine runs at a time, and tasks added while it runs are picked up
		// on its next pass.
		if(!instance.tracking){
			StartCoroutine(instance.TrackTasks());
		}
	}
	
	private IEnumerator TrackTasks(){
		tracking = true;
		int tc = tasks.Count;
		// tc is refreshed after each removal and each frame, so tasks added mid-loop still get
		// polled. The loop ends once the list is empty, and tracking is then cleared.
		while(tc >0){
			
			for(int i = 0; i < tc;){
				if(tasks[i].ao.isDone){
                    // Waits one frame after an operation completes before its callback runs.
                    yield return 0;
					tasks[i].callback();
					tasks.RemoveAt(i);
					tc = tasks.Count;
				}
				else{
					++i;
				}
			}
			yield return 0;
			tc = tasks.Count;
		}
		tracking = false;
	}

}
