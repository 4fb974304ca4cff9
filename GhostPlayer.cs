/*
 * Spawns one ghost car per race record, keeps each in a dictionary keyed by its RaceData, and
 * plays, stops or destroys them together. Shadow quality steps down when the FPS counter reports
 * low frame rates: DisableBetterShadows turns off transparent shadows and then registers
 * DisableShadows, which turns off the fast ones. Top-three indicators attach to the cars found for
 * the given records and go away through HideTop3Indicators or Reset.
 */
using UnityEngine;
using System.Collections.Generic;

public class GhostPlayer : MonoBehaviour
{    
    // prefabs to instantiate, containing GhostCar component
    public List<GameObject> GhostCarPrefabs;

    public FPSCounter FPS;
	
	//indicators of top 3 cars
	public GameObject Top3IndicatorPanel;
	public GameObject Top3IndicatorPrefab;
	private List<GameObject> m_top3Indicators;

    // match race data with car object
    private List<RaceData> m_allCarsData;
    private Dictionary<RaceData, GameObject> m_cars;

    /// <summary>
    /// Read by Init, so cars spawned after a downgrade get the current shadow settings.
    /// </summary>
    private bool m_enableShadows = true;
    private bool m_betterQualityShadows = true;

	void Start()
	{
        m_allCarsData = new List<RaceData>();
        m_cars = new Dictionary<RaceData, GameObject>();
        
		m_top3Indicators = new List<GameObject>();
        // Only the first step is registered here; the second is registered once this one has run.
        FPS.AddLowLimitAction(27, DisableBetterShadows, true);
    }
    
    void DisableBetterShadows() { 
        
        m_betterQualityShadows = false;
        foreach (KeyValuePair<RaceData, GameObject> p in m_cars)
        {         
            GhostCar gc = p.Value.GetComponent<GhostCar>();
           
            // The transparent shadow goes off first; if shadows are still enabled, SetFastShadow
            // then activates the fast shadow and makes it the one that follows the car.
            gc.SetTransparentShadow(m_betterQualityShadows);
            gc.SetFastShadow(m_enableShadows);
        }

        FPS.AddLowLimitAction(27, DisableShadows, true);
    }
    
    void DisableShadows() {
        
        m_enableShadows = false;
        foreach (KeyValuePair<RaceData, GameObject> p in m_cars)
        {
            GhostCar gc = p.Value.GetComponent<GhostCar>();
    
            gc.SetFastShadow(m_enableShadows);
        }
    }
    
    public GameObject RandomCar() {
        // Picks a position in the dictionary's enumeration order and walks to it. With three cars
        // and index 1, the counter goes to 0 and then -1, so the second car is returned. With no
        // cars the loop never runs and null is returned.
        int randIndex = Random.Range(0, m_cars.Count);
        
        foreach (KeyValuePair<RaceData, GameObject> p in m_cars)
        {
            randIndex--;
            if(randIndex < 0) {
                return p.Value;
            }
        }
        return null;
    }

    public GameObject GetCar(RaceData ghost)
    {
        if (m_cars.ContainsKey(ghost))
        {
			return m_cars[ghost];
        }
        return null;
    }

    /// <summary>
    /// Resets this instance to an empty state.
    /// </summary>
    public void Reset()
    {
		// Car objects are destroyed and the dictionary is emptied, but m_allCarsData still refers
		// to the last list passed to Init.
		foreach (KeyValuePair<RaceData, GameObject> p in m_cars)
        {
            Destroy(p.Value);
        }
        m_cars.Clear();
		
		HideTop3Indicators();
    }

    /// <summary>
    /// Determines whether this instance is playing the specified game data.
    /// </summary>
    /// <returns><c>true</c> if this instance is playing the specified game data; otherwise, <c>false</c>.</returns>
    public bool IsPlaying(List<RaceData> carsData) {
        // Compares list references, so a different list holding the same records returns false.
        return (carsData == m_allCarsData);
    }

    // instantiate one object per ghost data element
	public void Init(List<RaceData> carsData, float scale = 1)
    {
        this.Reset();
        m_allCarsData = carsData;

        // spawn cars
        foreach (RaceData data in m_allCarsData)
        {
			// instantiate vehicle
            GameObject carObject = Object.Instantiate(GhostCarPrefabs[Random.Range(0, GhostCarPrefabs.Count)]) as GameObject;
            
			carObject.transform.localScale *= scale;
            
            carObject.transform.parent = this.transform;
            carObject.name = "Ghost " + data.PlayerName;
            
            // feed pose data to Ghost component
            GhostCar ghostCarComponent = carObject.GetComponent<GhostCar>();
            ghostCarComponent.SetData(data.CaptureData);
            // Fast first, then transparent. With both settings on, SetTransparentShadow
            // deactivates the fast shadow and the transparent one is used. With better quality
            // off, the fast shadow stays as set.
            ghostCarComponent.SetFastShadow(m_enableShadows);
            ghostCarComponent.SetTransparentShadow(m_betterQualityShadows);
            
            GhostCarAppearance gca = carObject.GetComponent<GhostCarAppearance>();
            gca.SetFlag(data.Flag);
            
            
            // Each RaceData must appear only once, since Dictionary.Add throws on a duplicate key.
            m_cars.Add(data, carObject);
        }
    }
    
	public void ShowTop3Indicators(List<RaceData> top3){
		
        Top3IndicatorPanel.SetActive(true);
        
		// Numbering counts only records that have a car, so a missing car leaves no gap.
		int order = 1;
		foreach(RaceData g in top3){
			GameObject go = GetCar(g);
			if(go != null){            
                GameObject ind = NGUITools.AddChild(Top3IndicatorPanel, Top3IndicatorPrefab);
				ind.GetComponent<TopGhostIndicator>().SetTarget(go.transform, order++, g.Flag);

                foreach (UISprite uisprite in ind.GetComponentsInChildren<UISprite>())
               {
                    // order has already been incremented here, so indicators 1, 2 and 3 raise
                    // their sprites' depth by 2, 4 and 6.
                    uisprite.depth += 2* (order - 1);
                }
				
				m_top3Indicators.Add(ind);
			}
		}
	}

	public void HideTop3Indicators(){
		Top3IndicatorPanel.SetActive(false);
		m_top3Indicators.DestroyAndClear();
	}

    // start playback on all instantiated objects
    public void Play()
    {
        foreach (KeyValuePair<RaceData, GameObject> p in m_cars)
        {
            GhostCar ghostCar = p.Value.GetComponent<GhostCar>();
            ghostCar.Play();
        }
    }

    // stop playback on all instantiated objects
    public void Stop()
    {
        foreach (KeyValuePair<RaceData, GameObject> p in m_cars)
        {            
            GhostCar ghostCar = p.Value.GetComponent<GhostCar>();
            ghostCar.Stop();
        }
    }
}
