/*
 * Drives a hovering craft around a planet. Update turns the left/right steer command into a visual
 * lean of ModelTransform through a SwingBar and records the speed, while FixedUpdate does the
 * physics. Each physics step casts a ray down to pick the gravity direction and adds a lift that
 * grows near the ground. It then steers with opposed forces at a front and a back thruster point,
 * and pushes forward with thrust that a turbo boosts only while not steering. Torques then tilt
 * the craft toward the ground normal. Shutdown zeroes the forward thrust but leaves the other
 * forces running.
 */
using System;
using UnityEngine;

public class VehicleThruster : Vehicle
{
    public float ThrustForce;
    public Curve ThrustCurve;

    public Transform FrontSideThuster;
    public Transform BackSidethruster;
    public float SideThrusterForce;

    public float FrontThursterSpeedThreshold;

    public Transform ModelTransform;
    public Turbo TurboInput;

    public Curve TurningCurve;
    public Curve TurningThrustScale;
    public Transform GravitationCenter;
    public float Gravity;

    private Rigidbody m_rigid;
    private Transform m_transform;

    /// <summary>
    /// Released turn inputs return -1, which the "&gt; 0" checks in FixedUpdate treat as no turn.
    /// The thrust input returns its curve start instead.
    /// </summary>
    private InputCurve LeftTurnInput = new InputCurve(clampStartOnDisabled: false);
    private InputCurve RightTurnInput = new InputCurve(clampStartOnDisabled: false);
    private InputCurve ThrustInput = new InputCurve(clampStartOnDisabled: true);

    private Vector3 m_forwardVector;
    private Vector3 m_upVector;
    private Vector3 m_rightVector;
    private Vector3 m_origin;
    private Vector3 m_gravityVector;

    private Vector3 m_backSideThruster;
    private Vector3 m_frontSideThruster;

    private SwingBar m_turnSwing;

    /// <summary>
    /// Set when the race ends: the forward thrust stops and the craft coasts to rest.
    /// </summary>
    private bool m_shutdown;

    public override void Shutdown()
    {
        m_shutdown = true;
    }

    /// <summary>
    /// Value switches from NormalMode to TurboMode once the input has been on for longer than
    /// TurboDelay, and switching off resets it. With TurboDelay 2 and the input switched on at time
    /// 10, it gives NormalMode at 11.5 and TurboMode at 12.1.
    /// </summary>
    [Serializable]
    public class Turbo
    {
        public float NormalMode;
        public float TurboMode;
        public float TurboDelay;

        private float m_onStartTime;
        private bool m_isOn;

        public void Update(bool setOn)
        {
            // Only a change of state restarts the clock, so calling Update with true every step
            // keeps the first start time.
            if (m_isOn != setOn)
            {
                if (setOn)
                    m_onStartTime = Time.time;
                m_isOn = setOn;
            }
        }

        public float Value()
        {
            if (m_isOn && (Time.time - m_onStartTime) > TurboDelay)
                return TurboMode;
            return NormalMode;
        }
    }

    [Serializable]
    public class InputCurve
    {
        public Curve KeyCurve;
        public SteeringCommand Direction;
        private bool m_isPressed;
        private bool m_clampToStartOnDisabled;
        private float m_pressStartTime;
        public InputCurve(bool clampStartOnDisabled = false)
        {
            m_clampToStartOnDisabled = clampStartOnDisabled;
        }
        /// <summary>
        /// Value has side effects. The first call that sees the direction bits set starts the press
        /// timer, and the first call that sees them clear resets it, so press timing is only as
        /// fine as the calls. While pressed, it returns KeyCurve at the seconds since the press
        /// began.
        /// </summary>
        public float Value()
        {
            if ((GameController.UI.Steer & Direction) > 0)
            {
                if (!m_isPressed)
                {
                    m_isPressed = true;
                    m_pressStartTime = Time.time;
                }
                float elapsed = Time.time - m_pressStartTime;
                return KeyCurve.Value(elapsed);
            }

            m_isPressed = false;
            if (m_clampToStartOnDisabled)
                return KeyCurve.Value(0);
            return -1;
        }
        /// <summary>
        /// Returns the seconds since the press began, or -1 while not pressed, as of the last Value
        /// call.
        /// </summary>
        public float InputElapsed()
        {
            if (m_isPressed)
                return Time.time - m_pressStartTime;
            return -1;
        }
    }

    /// <summary>
    /// Holds a value that moves toward min or max at deltaSpeed per unit of delta. Given no
    /// direction, it glides back to its start point without overshooting.
    /// </summary>
    class SwingBar
    {
        public enum SwingDirection
        {
            None, Left, Right
        }
        private readonly float m_min;
        private readonly float m_max;
        private readonly float m_startPos;
        private readonly float m_deltaSpeed;

        private float m_position;

        public SwingBar(float maxValue, float deltaSpeed)
            : this(-maxValue, maxValue, deltaSpeed, false)
        {}

        /// <summary>
        /// The start point is the midpoint unless startFromMin is set, so min -40 and max 40 start
        /// at 0.
        /// </summary>
        public SwingBar(float minValue, float maxValue, float deltaSpeed, bool startFromMin)
        {
            m_min = minValue;
            m_max = maxValue;
            if (startFromMin)
                m_startPos = m_min;
            else
                m_startPos = (m_min + m_max)/2;
            m_deltaSpeed = deltaSpeed;

            m_position = m_startPos;
        }

        public void Update(SwingDirection direction, float delta)
        {
            switch (direction)
            {
                case SwingDirection.Left:
                    {
                        float newPos = -(delta * m_deltaSpeed) + m_position;
                        m_position = Mathf.Max(m_min, newPos);
                    }
                    break;
                case SwingDirection.Right:
                    m_position = Mathf.Min(m_max, (delta * m_deltaSpeed) + m_position);
                    break;
                default:
                    // With position 10, start 0, speed 60 and delta 0.1, one step moves to 4. The
                    // next would reach -2 and is clamped to 0.
                    if (!Mathf.Approximately(m_position, m_startPos))
                    {
                        float deltaPos = m_deltaSpeed * delta;
                        if (m_position > m_startPos)
                        {
                            m_position -= deltaPos;
                            if (m_position < m_startPos)
                                m_position = m_startPos;
                        }
                        else
                        {
                            m_position += deltaPos;
                            if (m_position > m_startPos)
                                m_position = m_startPos;
                        }
                    }
                    break;
            }
        }

        public float Position()
        {
            return m_position;
        }

        /// <summary>
        /// Maps min to 0 and max to 1, so 20 in [-40, 40] gives 0.75.
        /// </summary>
        public float RelativePosition()
        {
            return (m_position-m_min)/(m_max-m_min);
        }
    }

    private Vector3 NewHighAltitudeGravityVector
    {
        // Unit vector from the craft toward the gravitation centre, used as gravity when the
        // ground is far away or not hit at all.
        get { return (GravitationCenter.position - m_transform.position).normalized; }
    }

    void Start()
    {
        m_rigid = GetComponent<Rigidbody>();
        m_transform = transform;

        // Local positions are kept so that TransformPoint gives the thrusters' current world
        // positions at each physics step.
        m_backSideThruster = BackSidethruster.localPosition;
        m_frontSideThruster = FrontSideThuster.localPosition;

        LeftTurnInput.KeyCurve = TurningCurve;
        LeftTurnInput.Direction = SteeringCommand.Left;

        RightTurnInput.KeyCurve = TurningCurve;
        RightTurnInput.Direction = SteeringCommand.Right;

        ThrustInput.KeyCurve = ThrustCurve;
        ThrustInput.Direction = SteeringCommand.None;

        // The lean is limited to ±40 and moves 60 per second, since Update passes Time.deltaTime.
        // Going from centre to one side takes 2/3 s.
        m_turnSwing = new SwingBar(40,60);

        // Whatever GravitationCenter was set to is replaced here by Planet's transform.
        GravitationCenter = Planet.transform;
        m_gravityVector = NewHighAltitudeGravityVector;

        // Unparents the shadow so that FixedUpdate can place it in world space at the ray hit.
        Shadow.parent = null;
    }

    void Update()
    {
        SteeringCommand command = GameController.UI.Steer;
        bool isRight = (command & SteeringCommand.Right) > 0;
        bool isLeft = (command & SteeringCommand.Left) > 0;
        SwingBar.SwingDirection direction = SwingBar.SwingDirection.None;
        // Holding both directions or neither lets the lean return to centre.
        if (isRight != isLeft)
        {
            if (isRight)
                direction = SwingBar.SwingDirection.Right;
            else
                direction = SwingBar.SwingDirection.Left;
        }
        m_turnSwing.Update(direction, Time.deltaTime);
        
        float currentTurn = m_turnSwing.Position();

        if (!Mathf.Approximately(currentTurn, 0))
        {
            // The SwingBar position is used directly as an angle in degrees about
            // -Vector3.forward.
            Quaternion turning = Quaternion.AngleAxis(currentTurn, -Vector3.forward);
            ModelTransform.localRotation = turning;
        }
        else
        {
            // The lean is back at zero: the model ends level.
            ModelTransform.localRotation = Quaternion.identity;
        }

        // velocity speed
        Speed = m_rigid.velocity.magnitude;
    }

    void FixedUpdate()
    {
        m_origin = m_transform.position;

        m_forwardVector = m_transform.forward;
        m_upVector = m_transform.up;
        m_rightVector = m_transform.right;

        Vector3? normal = null;

        RaycastHit hit;
        // Looks up to 50 units below the craft. Within 7 units, gravity points along the craft's
        // own down, so it follows the surface; farther away, or with no hit, it points at the
        // planet centre.
        if (Physics.Raycast(m_origin, -m_upVector, out hit, 50f))
        {
            if (hit.distance > 7f)
            {
                m_gravityVector = NewHighAltitudeGravityVector;
            }
            else
            {
                m_gravityVector = -m_upVector;
            }
            
            // only add gravity az ground if very close
            float groundMultiplier = 1f - (Mathf.Clamp(hit.distance, 0, 5f)/5f);
            // Acts along -m_gravityVector, away from the ground. The factor is 1 at contact and 0
            // from 5 units up. At 2 units it gives 0.6, a push of 1.8 × Gravity against the 1 ×
            // Gravity pull added below.
            m_rigid.AddForce(-m_gravityVector * groundMultiplier * Gravity * 3f, ForceMode.Acceleration);

            // Without a hit, normal stays null, and the torques below then align to
            // -m_gravityVector instead.
            normal = hit.normal;
            Shadow.gameObject.SetActive(true);
            Shadow.position = hit.point;
            Shadow.rotation = Quaternion.LookRotation(hit.normal);
        }
        else
        {
            m_gravityVector = NewHighAltitudeGravityVector;
            Shadow.gameObject.SetActive(false);
        }

        // normalized force
        m_rigid.AddForce(m_gravityVector * Gravity, ForceMode.Acceleration);

        bool inputExist = false;

        float magnitude = Mathf.Abs((m_turnSwing.RelativePosition() - 0.5f) * 2f);
        
        float turnThrusterScale = 0f;

        // RIGHT TURN = THRUST RIGHT
        float curveValue = RightTurnInput.Value();
        if (curveValue > 0)
        {
            // Equal and opposite forces at the front and back points cancel as a net force but
            // turn the craft. For a right turn the front is pushed right and the back left.
            m_rigid.AddForceAtPosition(m_rightVector * SideThrusterForce * curveValue,
                                       m_transform.TransformPoint(m_frontSideThruster), ForceMode.Force);
            m_rigid.AddForceAtPosition(-m_rightVector * SideThrusterForce * curveValue,
                                       m_transform.TransformPoint(m_backSideThruster), ForceMode.Force);

            turnThrusterScale = TurningThrustScale.Value(magnitude);
            inputExist = true;
        }

        // LEFT TURN = THRUST LEFT
        curveValue = LeftTurnInput.Value();
        if (curveValue > 0)
        {
            m_rigid.AddForceAtPosition(-m_rightVector * SideThrusterForce * curveValue,
                                       m_transform.TransformPoint(m_frontSideThruster), ForceMode.Force);
            m_rigid.AddForceAtPosition(m_rightVector * SideThrusterForce * curveValue,
                                       m_transform.TransformPoint(m_backSideThruster), ForceMode.Force);

            float left = TurningThrustScale.Value(magnitude);
            turnThrusterScale = Mathf.Max(turnThrusterScale, left);

            inputExist = true;
        }

        // The turbo clock runs only while no turn force was applied this step, so steering drops
        // it back to NormalMode.
        TurboInput.Update(!inputExist);

        // FORWARD THRUST
        float thrustScale = m_shutdown ? 0 : 1;
        // With no turn input the full ThrustForce is used; while turning it is scaled by
        // ThrustInput's curve.
        if (inputExist) //only speed up when steering
        {
            thrustScale *= ThrustInput.Value();
        }
        
        thrustScale *= ThrustForce;
        
        m_rigid.AddForce(m_forwardVector * thrustScale * TurboInput.Value(), ForceMode.Force);

        // calculate forward pitch
        float forwardPitch = Vector3.Dot(normal ?? -m_gravityVector, m_forwardVector);
        // The dot product is zero when forward lies in the surface plane; otherwise it gives a
        // torque about the right axis in proportion, scaled by 20.
        m_rigid.AddTorque(m_rightVector * forwardPitch * 20f);

        if (!inputExist)
        {
            // calculate side pitch
            forwardPitch = Vector3.Dot(normal ?? -m_gravityVector, m_rightVector);
            // Applies the same alignment with the right vector about the forward axis, scaled by
            // 8, and only when no turn force was applied this step.
            m_rigid.AddTorque(-m_forwardVector * forwardPitch * 8f);
        }
    }
}
