/*
 * Drives a camera around a planet-sized target in three modes, checked in this order each physics
 * step: chase mode, an animated arc between two laps, and the default intro orbit. FixedUpdate
 * first finds the Planet and a Player-tagged object if either reference is missing, and takes the
 * orbit depth and centre from the planet mesh bounds. MoveInOrbit starts three HOTween tweens on
 * this component's public fields, and AnimatedMove reads those fields each step. m_smoothSlerp is
 * shared by the intro and animated modes: SetIntroMode and MoveInOrbit reset it to 0, and it then
 * ramps up to 1 so that motion eases in.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class OrbitFollow : MonoBehaviour
{
    public Transform target;
    Planet m_planet;

    public float IntroMoveDamping;
    public float IntroDirectionDamping;
    public float IntroLookAtDamping;
    public float IntroHeight;
    /// <summary>
    /// Half-diagonal of the planet mesh bounds, set in FixedUpdate; it stays 0 until a planet with
    /// a MeshFilter is found.
    /// </summary>
    float IntroDepth;
    /// <summary>
    /// Mesh bounds centre, used as the point the intro orbit circles around.
    /// </summary>
    Vector3 IntroCenter;
    public float IntroRotationDamping;
    public float OutroHeight;


    /// <summary>
    /// When true, this takes precedence over m_animating in FixedUpdate.
    /// </summary>
    public bool IsChaseMode;
    public float ChaseRotationDamping;
    public float ZeroSmoothRadius;

    /// <summary>
    /// Components map to the target's axes: [0] along right, [1] along up, [2] along forward; (0,
    /// 5, -10) places the camera 5 units up and 10 units behind.
    /// </summary>
    public Vector3 ChasePositionUVW;
    public Vector3 LookAtPositionUVW;
    /// <summary>
    /// Per-axis fraction of the remaining offset closed in each physics step, on the same
    /// right/up/forward axes.
    /// </summary>
    public Vector3 DampingUVW;

    /// <summary>
    /// Set only by MoveInOrbit; only SetIntroMode and SetRaceMode clear it.
    /// </summary>
    bool m_animating;
    Vector3 m_fromDirection;
    Vector3 m_toDirection;
    Vector3 m_orbitCenter;

    /// <summary>
    /// These are public so HOTween can tween them by name; NonSerialized keeps them out of Unity
    /// serialization.
    /// </summary>
    [System.NonSerialized]
    public Vector3 m_animatedUp;
    [System.NonSerialized]
    public Vector3 m_animatedLap;
    [System.NonSerialized]
    public float m_animatedAngle;

    Vector3 wantedCameraPosition;
    /// <summary>
    /// Blend factor in [0, 1] for the intro and animated modes; at 0 the camera does not move.
    /// </summary>
    float m_smoothSlerp;

    /// <summary>
    /// Records the intro watch point so the gizmo can draw it.
    /// </summary>
    Vector3 m_gizmoCom;

    /// <summary>
    /// Draws only in the editor and only when there is a target; chase mode shows the wanted camera
    /// position instead of the intro markers.
    /// </summary>
    void OnDrawGizmos()
    {
        if (target == null)
            return;

        if (IsChaseMode)
        {
            ChaseGizmos();
            return;
        }

        Gizmos.color = Color.yellow;
        Gizmos.DrawSphere(target.position - target.up * IntroDepth, 10);
        Gizmos.color = Color.red;

        Gizmos.color = Color.blue;
        Gizmos.DrawSphere(m_gizmoCom, 10);

        Gizmos.color = Color.yellow;

        Gizmos.color = Color.green;
    }

    void ChaseGizmos()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawSphere(wantedCameraPosition, 3);
        Gizmos.color = Color.red;
        
        Gizmos.color = Color.yellow;
    }

    /// <summary>
    /// Resetting m_smoothSlerp makes the intro orbit start from rest again.
    /// </summary>
    public void SetIntroMode(Transform targetLap)
    {
        IsChaseMode = false;
        m_animating = false;
        target = targetLap;
        m_smoothSlerp = 0;
    }

    /// <summary>
    /// m_smoothSlerp is left as it is, because ChaseFollow does not read it.
    /// </summary>
    public void SetRaceMode(Transform targetLap)
    {
        IsChaseMode = true;
        m_animating = false;
        target = targetLap;
    }

    public void SetSmoothTargets(Transform targetLap, Vector3 targetUp, float height)
    {
        target = targetLap;
    }

    /// <summary>
    /// Snaps the camera along the direction from the world origin to the target; with the target at
    /// (0,0,50), IntroHeight 20 and IntroDepth 100, the camera lands at (0,0,120).
    /// </summary>
    public void SetTargets(Transform targetLap, Vector3 targetUp, float height)
    {
        target = targetLap;
        transform.position = (IntroHeight + IntroDepth) * target.position.normalized;
        transform.LookAt(target, targetUp);
    }

    /// <summary>
    /// Needs target to be set already, since the arc starts from target.position. offsetFactor
    /// scales each ChasePositionUVW axis, so a -1 in slot 2 mirrors the end point along toLap's
    /// forward axis. doneCallback is attached only to the angle tween, and all three tweens share
    /// one duration.
    /// </summary>
    public void MoveInOrbit(Transform toLap, Vector3 offsetFactor, TweenDelegate.TweenCallback doneCallback)
    {
        IsChaseMode = false;
        m_animating = true;
        m_smoothSlerp = 0;
        // The arc pivots on the midpoint between the current lap and the destination lap.
        m_orbitCenter = 0.5f * (target.position + toLap.position);
        
        m_fromDirection = transform.position - m_orbitCenter;
        wantedCameraPosition = toLap.position + offsetFactor[2] * ChasePositionUVW[2] * toLap.forward + offsetFactor[0] * ChasePositionUVW[0] * toLap.right + offsetFactor[1] * ChasePositionUVW[1] * toLap.up;
        m_toDirection = wantedCameraPosition - m_orbitCenter;

        m_animatedAngle = 0;
        float angle = Vector3.Angle(m_fromDirection, m_toDirection);
        // A 90 degree arc lasts 1.5 seconds, and a 180 degree arc lasts 2 seconds.
        float duration = 1 + angle / 180;
        TweenParms smoothFollowAngle = new TweenParms().Prop("m_animatedAngle", angle).Ease(EaseType.EaseInQuad);
        smoothFollowAngle.OnComplete(doneCallback);
        HOTween.To(this, duration, smoothFollowAngle);

        m_animatedUp = transform.up;
        // Only the forward axis of toLap is used for the final up vector, signed by
        // offsetFactor[2].
        TweenParms smoothFollowUp = new TweenParms().Prop("m_animatedUp",  offsetFactor[2] * toLap.forward).Ease(EaseType.EaseInQuad);
        HOTween.To(this, duration, smoothFollowUp);

        // This tweens the look reference from the current lap to toLap; target itself is not
        // reassigned here.
        m_animatedLap = target.position;
        TweenParms smoothFollowLap = new TweenParms().Prop("m_animatedLap", toLap.position).Ease(EaseType.EaseInQuad);
        HOTween.To(this, duration, smoothFollowLap);
    }
    /// <summary>
    /// The lookup block runs on every step while either reference is missing, and when it runs, a
    /// Player-tagged object replaces any target that was assigned.
    /// </summary>
    void FixedUpdate()
    {
        if (target == null || m_planet == null)
        {
            m_planet = FindObjectOfType<Planet>();
            if (m_planet == null)
                return;
            
            GameObject player = GameObject.FindWithTag("Player");
            if (player != null)
            {
                target = player.transform;
            }

            MeshFilter meshfilter = m_planet.GetComponentInChildren<MeshFilter>();
            if (meshfilter != null)
            {
                Bounds bounds = meshfilter.sharedMesh.bounds;
                // For extents (3, 4, 0) this gives a depth of 5.
                IntroDepth = bounds.extents.magnitude;
                IntroCenter = bounds.center;
            }
        }

        // Checked again because the lookup above may have found neither reference.
        if (target == null || m_planet == null)
            return;

        if (IsChaseMode)
        {
            ChaseFollow();
            return;
        }

        if (m_animating)
        {
            AnimatedMove();
            return;
        }

        Vector3 watchPoint = IntroCenter; m_gizmoCom = watchPoint;
        Vector3 pivot = target.position - watchPoint;
        float pivotMagnitude = (IntroDepth + IntroHeight);
        // Averages the direction from the watch point to the target with a blend of the camera's
        // current direction from the world origin toward target.up, then renormalises the result.
        Vector3 wantedPosition = (pivot.normalized + Vector3.Slerp(transform.position.normalized, target.up, IntroDirectionDamping)).normalized;
        wantedCameraPosition = pivotMagnitude * wantedPosition; 
        wantedCameraPosition += watchPoint;
        // All three blends scale with m_smoothSlerp, so nothing moves on the first step after a
        // reset.
        transform.position = Vector3.Slerp(transform.position, wantedCameraPosition, m_smoothSlerp * IntroMoveDamping);
        Vector3 wantedUp = Vector3.Slerp(transform.up, -target.right, m_smoothSlerp * IntroRotationDamping);
        // Forward is set to the camera's own position vector, so the camera faces directly away
        // from the world origin.
        Quaternion wanted = Quaternion.LookRotation(transform.position, wantedUp);
        transform.rotation = Quaternion.Slerp(transform.rotation, wanted, m_smoothSlerp * IntroLookAtDamping);

        // The ramp rises by 0.1 per second of fixed time, reaching 1 after 10 seconds; with a 0.02
        // s step, each step adds 0.002.
        m_smoothSlerp += 0.1f * Time.fixedDeltaTime;
        if (m_smoothSlerp >= 1)
            m_smoothSlerp = 1;
    }

    void AnimatedMove()
    {
        // The angle is recomputed from the fixed start vector on each step, so the tween alone
        // sets progress along the arc. The length can move from the start length toward the end
        // length by at most 100 units.
        wantedCameraPosition = m_orbitCenter + Vector3.RotateTowards(m_fromDirection, m_toDirection, m_animatedAngle * Mathf.Deg2Rad, 100);
        transform.position = Vector3.Slerp(transform.position, wantedCameraPosition, m_smoothSlerp);
        // The target point position + (position - m_animatedLap) lies on the far side of the
        // camera from the lap, so LookAt turns the camera's forward away from the lap.
        Vector3 wantedLookAt = Vector3.Slerp(transform.position + transform.forward, transform.position + transform.position - m_animatedLap, m_smoothSlerp);
        transform.LookAt(wantedLookAt, m_animatedUp);

        m_smoothSlerp += 0.1f * Time.fixedDeltaTime;
        if (m_smoothSlerp >= 1)
            m_smoothSlerp = 1;
    }

    /// <summary>
    /// Splits the offset to the wanted position along the target's right, up and forward axes, then
    /// closes a per-axis fraction of each component.
    /// </summary>
    void ChaseFollow()
    {
        if (target == null)
            return;

        
        wantedCameraPosition = target.position + ChasePositionUVW[2] * target.forward + ChasePositionUVW[0] * target.right + ChasePositionUVW[1] * target.up ;
        Vector3 distance = wantedCameraPosition - transform.position;
        Vector3 x = (target.right) * Vector3.Dot(distance, target.right);
        Vector3 y = (target.up) * Vector3.Dot(distance, target.up);
        Vector3 z = target.forward * Vector3.Dot(distance, target.forward);
        // Within ZeroSmoothRadius the correction shrinks in proportion to distance; a zero radius
        // gives 1 here.
        float dampingAttenuation = ZeroSmoothRadius > 0 ? Mathf.Clamp01(Vector3.Magnitude(distance) / ZeroSmoothRadius) : 1;

        // With a 4-unit offset along right, DampingUVW[0] of 0.25 and ZeroSmoothRadius of 8, the
        // attenuation is 0.5, so the camera moves 0.5 units.
        transform.position = transform.position + dampingAttenuation * x * DampingUVW[0];
        transform.position = transform.position + dampingAttenuation * y * DampingUVW[1];
        transform.position = transform.position + dampingAttenuation * z * DampingUVW[2];

        // dampen
        Vector3 dampenUp = Vector3.Slerp(target.forward, transform.up, ChaseRotationDamping);
        Vector3 lookAtPoint = target.position + LookAtPositionUVW[2] * target.forward + LookAtPositionUVW[0] * target.right + LookAtPositionUVW[1] * target.up;

        // The negated direction points the camera's forward away from the look-at point, matching
        // the convention used in AnimatedMove.
        transform.rotation = Quaternion.LookRotation(-(lookAtPoint - transform.position).normalized, dampenUp);
    }
}
