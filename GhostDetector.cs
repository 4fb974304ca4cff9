using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sits on the player car's sphere trigger; switches nearby ghosts to ghost mode, numbers them for
/// VelocityPitch and sets the outline highlight from the nearest one.
/// </summary>
public class GhostDetector : MonoBehaviour
{
    private const string HIGHLIGHT_PROPERTY = "_Highlight";

    public MeshRenderer VehicleRenderer;

    // Player vehicle transform
    private Transform m_transform;

    // Trigger properties
    private float m_maxDistanceSquared;

    private List<VelocityPitch> vpList;
    Material m_vehicleMaterial;

    private float m_highestHighlight;
    // The physics time of the latest trigger stay; none pending at the start.
    private float m_lastStayTime = float.MaxValue;
    private float m_triggerRadius;
    

    void Start()
    {
        m_transform = transform;
        // Assumes the trigger collider is a SphereCollider; otherwise the cast throws.
        m_maxDistanceSquared = Mathf.Pow(((SphereCollider)collider).radius, 2);

        vpList = new List<VelocityPitch>();
        // Material used for player vehicle to handle highlight and outline effects
        m_vehicleMaterial = VehicleRenderer.material;
    }
    
    void LateUpdate(){
        // Assume no GhostCar was near during trigger change and reset highlight to default
        if (m_highestHighlight > -1){
            // -1 means no trigger stay was seen since the last write.
            m_vehicleMaterial.SetFloat(HIGHLIGHT_PROPERTY, m_highestHighlight);
            m_highestHighlight = -1;
        }
        else if (m_lastStayTime < Time.fixedTime)
        {
            // A physics step passed with no ghost inside, whether the last one left, was
            // removed or was disabled: the highlight goes back to none.
            m_vehicleMaterial.SetFloat(HIGHLIGHT_PROPERTY, 0);
            m_lastStayTime = float.MaxValue;
        }
    }

    void OnTriggerEnter(Collider other){
        GhostCarAppearance gca = other.GetComponent<GhostCarAppearance>();
        if (gca == null)
        {
            return;
        }
        
        gca.SetGhostMode(true);

        VelocityPitch vp = other.GetComponent<VelocityPitch>();
        if (vp == null)
        {
            return;
        }
        vpList.Add(vp);
        
        UpdateOrders();
        
        GhostCar gc = other.GetComponent<GhostCar>();
    
        if (gc == null)
        {
            return;
        }
        
        gc.nearPlayer = true;
    }

    void OnTriggerStay(Collider other)
    {
        // The closer the GhostCar is to the player vehicle, the higher the highlight value becomes.
        float distanceSquared = (other.transform.position - m_transform.position).sqrMagnitude;
        float dist = distanceSquared / m_maxDistanceSquared;
        // Distance squared over radius squared: at half the radius, 0.25 gives a highlight of
        // 0.75.
        float highlightValue = 1 - Mathf.Clamp01(Mathf.Abs(dist));

        m_lastStayTime = Time.fixedTime;
        // Highest highlight value is used to color the outline of player vehicle
        if (highlightValue > m_highestHighlight)
        {
            m_highestHighlight = highlightValue;
        }
    }

    void OnTriggerExit(Collider other) {       
        GhostCarAppearance gca = other.GetComponent<GhostCarAppearance>();
        if (gca == null)
        {
            return;
        }
        gca.SetGhostMode(false);
        
        VelocityPitch vp = other.GetComponent<VelocityPitch>();
        if (vp == null)
        {
            return;
        }
        vp.SetOrder(0);
        // Removing an entry shifts later ones down, and UpdateOrders then renumbers them from 1.
        vpList.Remove(vp);
    
        UpdateOrders();
        
        GhostCar gc = other.GetComponent<GhostCar>();
        
        if (gc == null)
        {
            return;
        }
        
        gc.nearPlayer = false;
    }
    
    private void UpdateOrders()
    {
        for(int i = 0; i < vpList.Count; i++){
            vpList[i].SetOrder(i+1);
        }
        
    }

}
