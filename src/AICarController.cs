/*
 * Drives a non-player car by chasing a looping list of waypoints: each physics step
 * TraverseToWayPoint turns the car's position relative to the current waypoint into steer,
 * throttle and brake values, and the base CarController reads them back through GetInput. Start
 * gathers the waypoints under a container object and finds the car's slot in the race manager's AI
 * car array. It uses that slot to stagger the car behind the start waypoint. FixedUpdate watches
 * speed and height, and when the car stalls after moving or drops below y = 0 it puts the car back
 * at the last passed waypoint with rotation frozen for a second. A separate raycast path builds
 * child marker objects around the car and scores line casts between them to pick a steer value
 * that turns away from nearby obstacles.
 */
using UnityEngine;
using System.Collections;
using RacingGameKit;

/// <summary>
/// Expects an Axles component, a Rigidbody and the inherited drivetrain on the same object, and a
/// scene object named _RaceManager carrying a Race_Manager.
/// </summary>
public class AICarController : CarController
{
    /// <summary>
    /// Parent whose child CWayPoint components, in hierarchy order, become the sequence of
    /// waypoints the car drives.
    /// </summary>
    public GameObject m_goWayPointContainer;

    private int m_iMaxWayPoints;
    /// <summary>
    /// Zero-based position of this car in the race manager's aiCars array; SpawnCarsAtStart turns
    /// it into a grid offset.
    /// </summary>
    private int m_iAICarIndex;

    private CWayPoint[] m_WayPoints;
    /// <summary>
    /// Current waypoint in the car's local space, taken at the car's own height: x is sideways
    /// (positive to the right) and z is ahead. Steering, throttle, braking and obstacle steering
    /// all read it.
    /// </summary>
    private Vector3 m_vRelativePositionFromWayPoint;
    private float m_fSteerInput;
    private float m_fThrottleInput;
    private float m_fBrakeInput;
    /// <summary>
    /// Only its initializer and Awake set it, both to false, and crash resets run only while it is
    /// false.
    /// </summary>
    private bool m_bIsRaceFinished = false;
    /// <summary>
    /// Latches true the first time speed reaches 0.2 and is never cleared, so the stall check
    /// applies only after the car's first move.
    /// </summary>
    private bool m_bHasMoved = false;

    /// <summary>
    /// Length of the three forward probe lines built by SetUpRayCasting.
    /// </summary>
    private float m_fObstacleAvoidanceDistance = 10.0f;
    /// <summary>
    /// How far each diagonal probe target is pushed outward beyond the end of the left or right
    /// forward line.
    /// </summary>
    private float m_fObstacleAvoidanceWidth = 4.0f;
    /// <summary>
    /// Sideways distance from the car's centre to where each side probe starts.
    /// </summary>
    private float m_fObstacleAvoidanceSideOffset = 1.5f;
    /// <summary>
    /// Length of each sideways probe line.
    /// </summary>
    private float m_fObstacleAvoidanceSideDistance = 3.0f;
    /// <summary>
    /// Forward or backward offset of the front and rear side probes from the car's middle.
    /// </summary>
    private float m_fObstacleAvoidanceSideFromMid = 1.5f;

    /// <summary>
    /// Index into m_WayPoints of the waypoint being driven toward; wraps to 0 after the last one.
    /// </summary>
    public int m_iCurrentNode;
    /// <summary>
    /// Set by the stall check; FixedUpdate resets the car and clears it in the same step.
    /// </summary>
    public bool m_bIsCrashed;

    /// <summary>
    /// -1 sets every bit of the mask, so the line casts test colliders on all layers.
    /// </summary>
    private LayerMask m_VisibleLayer = -1;

    /// <summary>
    /// Front wheel transforms; their local x offsets put the left and right forward probes in line
    /// with the wheels.
    /// </summary>
    [HideInInspector]
    public Transform m_tRightWheelTransform;
    [HideInInspector]
    public Transform m_tLeftWheelTransform;

    /// <summary>
    /// Origin of the centre forward probe; SetUpRayCasting reads it but does not assign it.
    /// </summary>
    [HideInInspector]
    public Transform m_tViewPoint;

    /// <summary>
    /// Probe points created by SetUpRayCasting as children of the car, so they move and turn with
    /// it; each start and end pair feeds one Physics.Linecast in ObstacleAvoidanceSteering.
    /// </summary>
    [HideInInspector]
    public GameObject m_goViewPointEnd;

    [HideInInspector]
    public GameObject m_goLeftViewPoint;
    [HideInInspector]
    public GameObject m_goLeftViewPointEnd;

    [HideInInspector]
    public GameObject m_goRightViewPoint;
    [HideInInspector]
    public GameObject m_goRightViewPointEnd;

    [HideInInspector]
    public GameObject m_goCenterViewPoint;
    [HideInInspector]
    public GameObject m_goCenterViewPointEnd;

    [HideInInspector]
    public GameObject m_goSideLeftFrontPoint;
    [HideInInspector]
    public GameObject m_goSideLeftFrontPointEnd;
    [HideInInspector]
    public GameObject m_goSideLeftRearPoint;
    [HideInInspector]
    public GameObject m_goSideLeftRearPointEnd;

    [HideInInspector]
    public GameObject m_goSideRightFrontPoint;
    [HideInInspector]
    public GameObject m_goSideRightFrontPointEnd;
    [HideInInspector]
    public GameObject m_goSideRightRearPoint;
    [HideInInspector]
    public GameObject m_goSideRightRearPointEnd;

    [HideInInspector]
    public GameObject m_goLeftDirectionPoint;
    [HideInInspector]
    public GameObject m_goRightDirectionPoint;


    /// <summary>
    /// Scratch positions used while placing the side probe objects in SetUpRayCasting.
    /// </summary>
    private Vector3 m_vCenterPointLeft = new Vector3();
    private Vector3 m_vCenterPointRight = new Vector3();
    private Vector3 m_vSideLeftFrontPos = new Vector3();
    private Vector3 m_vSideRightFrontPos = new Vector3();
    private Vector3 m_vSideLeftRearPos = new Vector3();
    private Vector3 m_vSideRightRearPos = new Vector3();

    /// <summary>
    /// Full lengths of the diagonal, sideways and forward probes, measured once so hit distances
    /// can be turned into fractions.
    /// </summary>
    float m_fLeftRightDistanceLength;
    float m_fLeftRightSideDistanceLength;
    float m_fFrontDistanceLength;

    /// <summary>
    /// Hands the values from TraverseToWayPoint to the base controller. Handbrake and clutch stay
    /// at 0, the engine is always asked to run, and the requested gear echoes the current one, so
    /// this controller never asks for a gear change itself.
    /// </summary>
    protected override void GetInput( out float throttleInput, out float brakeInput, out float steerInput, out float handbrakeInput, out float clutchInput, out bool startEngineInput, out int targetGear )
    {
        throttleInput = m_fThrottleInput;
        brakeInput = m_fBrakeInput;
        steerInput = m_fSteerInput;
        handbrakeInput = 0.0f;
        clutchInput = 0.0f;
        startEngineInput = true;
        targetGear = drivetrain.gear;
    }

    /// <summary>
    /// Awake runs before Start, so progress and inputs are reset before the car is placed on the
    /// grid.
    /// </summary>
    void Awake()
    {
        m_iCurrentNode = 0;
        m_fSteerInput = 0.0f;
        m_fBrakeInput = 0.0f;
        m_bIsCrashed = false;

        m_bIsRaceFinished = false;
    }

    /// <summary>
    /// Static, so every AI car shares one start and one end node; each car's Start overwrites them
    /// with whatever CWayPoint holds at that moment.
    /// </summary>
    private static CWayPoint m_StartNode;
    private static CWayPoint m_EndNode;
    void Start()
    {
        // Runs CarController's own Start before this controller reads components and moves the
        // car.
        base.Start();

        m_StartNode = CWayPoint.m_vStartWaypoint;
        m_EndNode = CWayPoint.m_vEndWaypoint;

        // Both front wheels come from the Axles component; SetUpRayCasting later uses their local
        // positions.
        m_tRightWheelTransform = GetComponent<Axles>().frontAxle.rightWheel.transform;
        m_tLeftWheelTransform = GetComponent<Axles>().frontAxle.leftWheel.transform;

        // A waypoint container is required: without one m_WayPoints stays null and the Length read
        // below throws a NullReferenceException.
        if (m_goWayPointContainer != null)
        {
            m_WayPoints = m_goWayPointContainer.GetComponentsInChildren<CWayPoint>();
        }
        m_iMaxWayPoints = m_WayPoints.Length;
        // The index has to be known before spawning because it sets the grid offset.
        m_iAICarIndex = GetAICarIndex();
        SpawnCarsAtStart(m_StartNode.transform);
    }


    /// <summary>
    /// Finds this car in the race manager's aiCars by matching GameObject names. If names repeat,
    /// the last match wins, and if none matches the index stays 0, so the car takes the first grid
    /// slot.
    /// </summary>
    int GetAICarIndex()
    {
        GameObject[] l_aiCars;
        int l_iIndex = 0;
        l_aiCars = GameObject.Find("_RaceManager").GetComponent<Race_Manager>().aiCars;
        for (int n = 0; n < l_aiCars.Length; n++)
        {
            if (gameObject.name == l_aiCars[n].name)
            {
                l_iIndex = n;
            }
        }
        return l_iIndex;
    }

    void FixedUpdate()
    {
        base.FixedUpdate();

        // Recomputes steer, throttle and brake every physics step.
        TraverseToWayPoint();

        // Speed below 0.2 at the car's origin is treated as a crash once the car has moved off, so
        // a car still standing on the grid is left there. A fall below y = 0 also triggers a reset.
        float l_fSpeed = GetComponent<Rigidbody>().GetPointVelocity(transform.position).magnitude;
        // For example, reaching 5 units per second sets the latch, and a later drop to 0.1 then
        // counts as a crash.
        m_bHasMoved = m_bHasMoved || l_fSpeed >= 0.2f;
        if (m_bHasMoved && l_fSpeed < 0.2f)
        {
            m_bIsCrashed = true;
        }

        // Falling below y = 0 resets the car even while it is still moving.
        if (m_bIsCrashed || transform.position.y < 0.0f)
        {
            ResetAICarWhenCrashed();
        }
    }

    /// <summary>
    /// Puts the car back at the waypoint before the one it is heading for and freezes its rotation
    /// for one second; it does nothing once the race is finished.
    /// </summary>
    public void ResetAICarWhenCrashed()
    {
        if (!m_bIsRaceFinished)
        {
            // The coroutine runs up to its first yield at once, so rotation is frozen before the
            // teleport below and unfrozen a second later.
            StartCoroutine(Freeze(1.0f));
            // Example: heading for node 0 means the last node (Length - 1) was passed, so the car
            // returns there; heading for node 4 returns it to node 3.
            GoToPositionWithOffSet(m_WayPoints[GetLastTraversedNode()].transform);
            // Clearing the flag lets the next check decide again; because m_bHasMoved stays true,
            // any later step with speed under 0.2 sets it again.
            m_bIsCrashed = false;
        }
    }

    /// <summary>
    /// Zeroes steering and throttle only; the brake keeps its last value, and the next
    /// TraverseToWayPoint call overwrites all three.
    /// </summary>
    private void StopCar()
    {
        m_fSteerInput = 0.0f;
        m_fThrottleInput = 0.0f;
    }

    /// <summary>
    /// Forces still move the car during the freeze; only its rotation is locked for a_fSeconds.
    /// </summary>
    private IEnumerator Freeze( float a_fSeconds )
    {
        GetComponent<Rigidbody>().freezeRotation = true;
        yield return new WaitForSeconds( a_fSeconds );
        GetComponent<Rigidbody>().freezeRotation = false;
    }

    /// <summary>
    /// Uses the car's own y for the waypoint, so height differences do not affect steering. Steer
    /// is the sine of the angle to the waypoint, x over distance, from -1 (full left) to +1 (full
    /// right). Example: a waypoint 3 to the right and 4 ahead gives distance 5 and steer 0.6.
    /// </summary>
    public void TraverseToWayPoint()
    {
        m_vRelativePositionFromWayPoint = transform.InverseTransformPoint(m_WayPoints[m_iCurrentNode].transform.position.x, transform.position.y, m_WayPoints[m_iCurrentNode].transform.position.z);
        m_fSteerInput = m_vRelativePositionFromWayPoint.x / m_vRelativePositionFromWayPoint.magnitude;

        ApplyBrakesWhenNecessary();

        // Throttle is applied only while the turn is gentle, with |steer| under 0.5 (within 30
        // degrees of the nose); it is the forward cosine minus the turn amount. Example: steer
        // 0.28 with z over distance 0.96 gives 0.96 - 0.28 = 0.68, while steer 0.6 gives 0. A
        // waypoint behind the car gives a negative value.
        if (Mathf.Abs(m_fSteerInput) < 0.5f)
        {
            m_fThrottleInput = (m_vRelativePositionFromWayPoint.z / m_vRelativePositionFromWayPoint.magnitude) - Mathf.Abs(m_fSteerInput);

        }
        else
        {
            m_fThrottleInput = 0.0f;
        }
        // Within 15 units of the waypoint the target moves on to the next one, and past the last
        // index it wraps to 0, so the lap repeats.
        if (m_vRelativePositionFromWayPoint.magnitude < 15.0f)
        {
            m_iCurrentNode++;
        }
        if (m_iCurrentNode >= m_WayPoints.Length)
        {
            m_iCurrentNode = 0;
        }
    }

    /// <summary>
    /// Brakes harder the further the waypoint lies ahead and to the right, using bands where both x
    /// and z are strictly inside 5 to 10 (0.1), 10 to 15 (0.2) or above 15 (0.25). Example: x 12, z
    /// 13 gives 0.2, but x 12, z 8 fits no band and gives 0. A waypoint on the left never brakes,
    /// and exact boundary values such as 10 fall in no band.
    /// </summary>
    void ApplyBrakesWhenNecessary()
    {
        if (m_vRelativePositionFromWayPoint.x > 5.0f && m_vRelativePositionFromWayPoint.z > 5.0f && m_vRelativePositionFromWayPoint.x < 10.0f && m_vRelativePositionFromWayPoint.z < 10.0f)
        {
            m_fBrakeInput = 0.1f;
        }
        else if (m_vRelativePositionFromWayPoint.x > 10.0f && m_vRelativePositionFromWayPoint.z > 10.0f && m_vRelativePositionFromWayPoint.x < 15.0f && m_vRelativePositionFromWayPoint.z < 15.0f)
        {
            m_fBrakeInput = 0.2f;
        }
        else if (m_vRelativePositionFromWayPoint.x > 15.0f && m_vRelativePositionFromWayPoint.z > 15.0f)
        {
            m_fBrakeInput = 0.25f;
        }
        else
        {
            m_fBrakeInput = 0.0f;
        }
    }
    
    /// <summary>
    /// Car i is placed 3 * (i + 1) along world x and 10 * (i + 1) back along world z from the start
    /// node, and takes the node's rotation. Example: index 2 lands at +9 x and -30 z. The offsets
    /// use world axes, so the cars form a line behind the start only when it faces world +z.
    /// </summary>
    public void SpawnCarsAtStart( Transform a_tLoc )
    {
        Vector3 l_vec3 = new Vector3(a_tLoc.position.x + ((m_iAICarIndex + 1) * 3.0f), a_tLoc.position.y, (a_tLoc.position.z + ((m_iAICarIndex + 1) * -10.0f)));
        transform.position = l_vec3;
        transform.rotation = a_tLoc.rotation;
    }
    /// <summary>
    /// Places the car exactly on the transform, taking its rotation, with no offset.
    /// </summary>
    public void GoToPosition( Transform a_tLoc )
    {
        transform.position = a_tLoc.position;
        transform.rotation = a_tLoc.rotation;
    }
    /// <summary>
    /// Same as GoToPosition, but shifts the car back along world z by a random amount from
    /// Random.Range(-30, 0), so repeated resets land at different spots.
    /// </summary>
    public void GoToPositionWithOffSet( Transform a_tLoc )
    {
        Vector3 l_vec3 = new Vector3(a_tLoc.position.x, a_tLoc.position.y, (a_tLoc.position.z + Random.Range(-30.0f, 0.0f)));
        transform.position = l_vec3;
        transform.rotation = a_tLoc.rotation;
    }

    /// <summary>
    /// Index of the waypoint before the current target, wrapping from 0 to the last index.
    /// </summary>
    public int GetLastTraversedNode()
    {
        if (m_iCurrentNode == 0)
        {
            return m_WayPoints.Length - 1;
        }

        return m_iCurrentNode - 1;
    }

    /// <summary>
    /// Index of the waypoint after the current target, wrapping to 0 at the last one; with 8
    /// waypoints, target 7 gives 0 and target 3 gives 4.
    /// </summary>
    public int GetNextNodeToBeTraversed()
    {
        if (m_iCurrentNode >= m_WayPoints.Length - 1)
        {
            return 0;
        }
        return m_iCurrentNode + 1;
    }


    /// <summary>
    /// Builds the probe marker objects as children of the car from its current pose, so
    /// m_tViewPoint and both front wheel transforms must be set first. Each call creates a new set
    /// of GameObjects.
    /// </summary>
    private void SetUpRayCasting()
    {
        m_goViewPointEnd = new GameObject("ViewPointEnd");
        m_goViewPointEnd.transform.parent = transform;
        // Centre forward probe: from the view point straight ahead by
        // m_fObstacleAvoidanceDistance, 10 units by default.
        m_goViewPointEnd.transform.position = m_tViewPoint.position + m_tViewPoint.TransformDirection(Vector3.forward * m_fObstacleAvoidanceDistance);
        m_goViewPointEnd.transform.rotation = transform.rotation;

        m_goLeftViewPoint = new GameObject("LeftViewPoint");
        m_goLeftViewPoint.transform.parent = transform;
        m_goLeftViewPoint.transform.position = m_tViewPoint.transform.position;
        // Shifts the view point sideways by the left wheel's local x, so this probe runs along the
        // left wheel's line; the right probe does the same with the right wheel.
        m_goLeftViewPoint.transform.position += m_tViewPoint.TransformDirection(Vector3.right * m_tLeftWheelTransform.localPosition.x);
        m_goLeftViewPoint.transform.rotation = transform.rotation;

        m_goLeftViewPointEnd = new GameObject("LeftViewPointEnd");
        m_goLeftViewPointEnd.transform.parent = transform;
        m_goLeftViewPointEnd.transform.position = m_goLeftViewPoint.transform.position + m_goLeftViewPoint.transform.TransformDirection(Vector3.forward * m_fObstacleAvoidanceDistance);
        m_goLeftViewPointEnd.transform.rotation = transform.rotation;

        m_goRightViewPoint = new GameObject("RightViewPoint");
        m_goRightViewPoint.transform.parent = transform;
        m_goRightViewPoint.transform.position = m_tViewPoint.transform.position;
        m_goRightViewPoint.transform.position += m_tViewPoint.TransformDirection(Vector3.right * m_tRightWheelTransform.localPosition.x);
        m_goRightViewPoint.transform.rotation = transform.rotation;

        m_goRightViewPointEnd = new GameObject("RightViewPointEnd");
        m_goRightViewPointEnd.transform.parent = transform;
        m_goRightViewPointEnd.transform.position = m_goRightViewPoint.transform.position + m_goRightViewPoint.transform.TransformDirection(Vector3.forward * m_fObstacleAvoidanceDistance);
        m_goRightViewPointEnd.transform.rotation = transform.rotation;


        // The centre pair starts m_fObstacleAvoidanceSideOffset to the right of the car at
        // view-point height and reaches m_fObstacleAvoidanceSideDistance further right. It is
        // never cast; only its length is used, as the full side probe length.
        m_vCenterPointLeft = transform.position + transform.TransformDirection(Vector3.left * m_fObstacleAvoidanceSideOffset);
        m_vCenterPointLeft.y = m_tViewPoint.position.y;
        m_vCenterPointRight = transform.position + transform.TransformDirection(Vector3.right * m_fObstacleAvoidanceSideOffset);
        m_vCenterPointRight.y = m_tViewPoint.position.y;
        m_goCenterViewPoint = new GameObject("CenterViewPoint");
        m_goCenterViewPoint.transform.parent = transform;
        m_goCenterViewPoint.transform.position = m_vCenterPointRight;
        m_goCenterViewPoint.transform.rotation = transform.rotation;

        m_goCenterViewPointEnd = new GameObject("CenterViewPointEnd");
        m_goCenterViewPointEnd.transform.parent = transform;
        m_goCenterViewPointEnd.transform.position = m_vCenterPointRight + transform.TransformDirection(Vector3.right * m_fObstacleAvoidanceSideDistance);
        m_goCenterViewPointEnd.transform.rotation = transform.rotation;



        // With the defaults, the four side probes start 1.5 units left or right of centre and 1.5
        // ahead of or behind the middle, and each reaches 3 units further out to its side.
        m_vSideLeftFrontPos = transform.position + transform.TransformDirection(Vector3.left * m_fObstacleAvoidanceSideOffset);
        m_vSideLeftFrontPos.y = m_tViewPoint.position.y;
        m_vSideLeftFrontPos += transform.TransformDirection(Vector3.forward * m_fObstacleAvoidanceSideFromMid);
        m_goSideLeftFrontPoint = new GameObject("SideLeftFrontPoint");
        m_goSideLeftFrontPoint.transform.parent = transform;
        m_goSideLeftFrontPoint.transform.position = m_vSideLeftFrontPos;
        m_goSideLeftFrontPoint.transform.rotation = transform.rotation;

        m_goSideLeftFrontPointEnd = new GameObject("SideLeftFrontPointEnd");
        m_goSideLeftFrontPointEnd.transform.parent = transform;
        m_goSideLeftFrontPointEnd.transform.position = m_vSideLeftFrontPos + transform.TransformDirection(Vector3.left * m_fObstacleAvoidanceSideDistance);
        m_goSideLeftFrontPointEnd.transform.rotation = transform.rotation;

        m_vSideLeftRearPos = transform.position + transform.TransformDirection(Vector3.left * m_fObstacleAvoidanceSideOffset);
        m_vSideLeftRearPos.y = m_tViewPoint.position.y;
        m_vSideLeftRearPos += transform.TransformDirection(Vector3.back * m_fObstacleAvoidanceSideFromMid);
        m_goSideLeftRearPoint = new GameObject("SideLeftRearPoint");
        m_goSideLeftRearPoint.transform.parent = transform;
        m_goSideLeftRearPoint.transform.position = m_vSideLeftRearPos;
        m_goSideLeftRearPoint.transform.rotation = transform.rotation;

        m_goSideLeftRearPointEnd = new GameObject("SideLeftRearPointEnd");
        m_goSideLeftRearPointEnd.transform.parent = transform;
        m_goSideLeftRearPointEnd.transform.position = m_vSideLeftRearPos + transform.TransformDirection(Vector3.left * m_fObstacleAvoidanceSideDistance);
        m_goSideLeftRearPointEnd.transform.rotation = transform.rotation;



        m_vSideRightFrontPos = transform.position + transform.TransformDirection(Vector3.right * m_fObstacleAvoidanceSideOffset);
        m_vSideRightFrontPos.y = m_tViewPoint.position.y;
        m_vSideRightFrontPos += transform.TransformDirection(Vector3.forward * m_fObstacleAvoidanceSideFromMid);
        m_goSideRightFrontPoint = new GameObject("SideRightFrontPoint");
        m_goSideRightFrontPoint.transform.parent = transform;
        m_goSideRightFrontPoint.transform.position = m_vSideRightFrontPos;
        m_goSideRightFrontPoint.transform.rotation = transform.rotation;

        m_goSideRightFrontPointEnd = new GameObject("SideRightFrontPointEnd");
        m_goSideRightFrontPointEnd.transform.parent = transform;
        m_goSideRightFrontPointEnd.transform.position = m_vSideRightFrontPos + transform.TransformDirection(Vector3.right * m_fObstacleAvoidanceSideDistance);
        m_goSideRightFrontPointEnd.transform.rotation = transform.rotation;

        m_vSideRightRearPos = transform.position + transform.TransformDirection(Vector3.right * m_fObstacleAvoidanceSideOffset);
        m_vSideRightRearPos.y = m_tViewPoint.position.y;
        m_vSideRightRearPos += transform.TransformDirection(Vector3.back * m_fObstacleAvoidanceSideFromMid);
        m_goSideRightRearPoint = new GameObject("SideRightRearPoint");
        m_goSideRightRearPoint.transform.parent = transform;
        m_goSideRightRearPoint.transform.position = m_vSideRightRearPos;
        m_goSideRightRearPoint.transform.rotation = transform.rotation;

        m_goSideRightRearPointEnd = new GameObject("SideRightRearPointEnd");
        m_goSideRightRearPointEnd.transform.parent = transform;
        m_goSideRightRearPointEnd.transform.position = m_vSideRightRearPos + transform.TransformDirection(Vector3.right * m_fObstacleAvoidanceSideDistance);
        m_goSideRightRearPointEnd.transform.rotation = transform.rotation;


        // Diagonal probes run from each forward probe's start to a point 4 units outward from that
        // probe's far end, covering the front corners.
        m_goLeftDirectionPoint = new GameObject("LeftDirectionPoint");
        m_goLeftDirectionPoint.transform.parent = transform;
        m_goLeftDirectionPoint.transform.position = m_goLeftViewPointEnd.transform.position + m_goLeftViewPointEnd.transform.TransformDirection(Vector3.left * m_fObstacleAvoidanceWidth);
        m_goLeftDirectionPoint.transform.rotation = transform.rotation;

        m_goRightDirectionPoint = new GameObject("RightDirectionPoint");
        m_goRightDirectionPoint.transform.parent = transform;
        m_goRightDirectionPoint.transform.position = m_goRightViewPointEnd.transform.position + m_goRightViewPointEnd.transform.TransformDirection(Vector3.right * m_fObstacleAvoidanceWidth);
        m_goRightDirectionPoint.transform.rotation = transform.rotation;


        // With the defaults, the diagonal length is sqrt(10^2 + 4^2), about 10.77, the side length
        // is 3 and the front length is 10. GetAOSteeringInput divides hit distances by the first
        // two.
        m_fLeftRightDistanceLength = Vector3.Distance(m_goRightViewPoint.transform.position, m_goRightDirectionPoint.transform.position);
        m_fLeftRightSideDistanceLength = Vector3.Distance(m_goCenterViewPoint.transform.position, m_goCenterViewPointEnd.transform.position);
        m_fFrontDistanceLength = Vector3.Distance(m_tViewPoint.transform.position, m_goViewPointEnd.transform.position);
    }

    /// <summary>
    /// Casts the probe lines against every layer, keeps the nearest hit for each group, with 0
    /// meaning no hit, and passes the results to GetAOSteeringInput.
    /// </summary>
    private float ObstacleAvoidanceSteering()
    {
        float l_Steering;
        bool l_bFrontRayHitFlag = false;
        // 0 means no hit. Side probe hits at exactly 0 are raised to 0.1 below so that a touching
        // hit still counts as a hit.
        float l_fFrontMinDistance = 0.0f;

        // -1 marks no maximum; a miss on the left or right forward probe sets it back to -1.
        float l_fFrontMaxDistance = -1.0f;
        float l_fLeftDistance = 0.0f;
        float l_fRightDistance = 0.0f;
        float l_fLeftSideDistance = 0.0f;
        float l_fRightSideDistance = 0.0f;

        RaycastHit l_Hit;
        if (Physics.Linecast(m_tViewPoint.position, m_goViewPointEnd.transform.position, out l_Hit, m_VisibleLayer))
        {
            Debug.Log("Casting Front Ray 1");
            l_bFrontRayHitFlag = true;
            l_fFrontMaxDistance = l_fFrontMinDistance = l_Hit.distance;
        }
        if (Physics.Linecast(m_goLeftViewPoint.transform.position, m_goLeftViewPointEnd.transform.position, out l_Hit, m_VisibleLayer))
        {
            Debug.Log("Casting Front Ray 2");
            l_bFrontRayHitFlag = true;
            // Keeps the nearest front hit; the 0 test treats an empty value as no earlier hit, so
            // the first hit fills it.
            if (l_fFrontMinDistance == 0.0f || l_fFrontMinDistance > l_Hit.distance)
            {
                l_fFrontMinDistance = l_Hit.distance;
            }
            if (l_fFrontMaxDistance != -1.0f && l_fFrontMaxDistance < l_Hit.distance)
            {
                l_fFrontMaxDistance = l_Hit.distance;
            }
        }
        else
        {
            l_fFrontMaxDistance = -1.0f;
        }
        if (Physics.Linecast(m_goRightViewPoint.transform.position, m_goRightViewPointEnd.transform.position, out l_Hit, m_VisibleLayer))
        {
            Debug.Log("Casting Front Ray 3");
            l_bFrontRayHitFlag = true;
            if (l_fFrontMinDistance == 0.0f || l_fFrontMinDistance > l_Hit.distance)
            {
                l_fFrontMinDistance = l_Hit.distance;
            }
            if (l_fFrontMaxDistance != -1.0f && l_fFrontMaxDistance < l_Hit.distance)
            {
                l_fFrontMaxDistance = l_Hit.distance;
            }
        }
        else
        {
            l_fFrontMaxDistance = -1.0f;
        }

        RaycastHit l_SideHit;
        // Diagonal probes record raw distances; unlike side probes, an exact 0 stays 0 and reads
        // as no hit.
        if (Physics.Linecast(m_goLeftViewPoint.transform.position, m_goLeftDirectionPoint.transform.position, out l_SideHit, m_VisibleLayer))
        {
            Debug.Log("Casting Left-Right Ray 1");
            l_fLeftDistance = l_SideHit.distance;
        }
        if (Physics.Linecast(m_goRightViewPoint.transform.position, m_goRightDirectionPoint.transform.position, out l_SideHit, m_VisibleLayer))
        {
            Debug.Log("Casting Left-Right Ray 2");
            l_fRightDistance = l_SideHit.distance;
        }

        if (Physics.Linecast(m_goSideLeftFrontPoint.transform.position, m_goSideLeftFrontPointEnd.transform.position, out l_Hit, m_VisibleLayer))
        {
            Debug.Log("Casting Side Ray 1");
            l_fLeftSideDistance = l_Hit.distance;
            if (l_fLeftSideDistance == 0.0f)
            {
                l_fLeftSideDistance = 0.1f;
            }
        }
        if (Physics.Linecast(m_goSideLeftRearPoint.transform.position, m_goSideLeftRearPointEnd.transform.position, out l_Hit, m_VisibleLayer))
        {
            Debug.Log("Casting Side Ray 2");
            // Front and rear side probes on each flank merge into that flank's nearest hit.
            if (l_fLeftSideDistance == 0.0f || l_fLeftSideDistance > l_Hit.distance)
            {
                l_fLeftSideDistance = l_Hit.distance;
            }
            if (l_fLeftSideDistance == 0.0f)
            {
                l_fLeftSideDistance = 0.1f;
            }
        }


        if (Physics.Linecast(m_goSideRightFrontPoint.transform.position, m_goSideRightFrontPointEnd.transform.position, out l_SideHit, m_VisibleLayer))
        {
            Debug.Log("Casting Side Ray 3");
            l_fRightSideDistance = l_SideHit.distance;
            if (l_fRightSideDistance == 0.0f)
            {
                l_fRightSideDistance = 0.1f;
            }
        }
        if (Physics.Linecast(m_goSideRightRearPoint.transform.position, m_goSideRightRearPointEnd.transform.position, out l_SideHit, m_VisibleLayer))
        {
            Debug.Log("Casting Side Ray 4");
            if (l_fRightSideDistance == 0.0f || l_fRightSideDistance > l_SideHit.distance)
            {
                l_fRightSideDistance = l_SideHit.distance;
            }
            if (l_fRightSideDistance == 0.0f)
            {
                l_fRightSideDistance = 0.1f;
            }
        }

        // The front flag and nearest front distance decide whether to mirror the waypoint steer
        // outright; side and diagonal distances scale it otherwise.
        l_Steering = GetAOSteeringInput(l_fLeftSideDistance, l_fRightSideDistance, l_fLeftDistance, l_fRightDistance, l_fFrontMinDistance, l_bFrontRayHitFlag);

        Debug.Log("New Steering Input :::::::::::::: " + l_Steering);
        return l_Steering;
    }

    /// <summary>
    /// Builds a steer from the waypoint steer, x over distance as in TraverseToWayPoint, and
    /// returns 0 when neither block fires. The first block negates the waypoint steer and the
    /// second keeps its sign; if both fire, the second wins because it is written last.
    /// </summary>
    private float GetAOSteeringInput(float a_fLeftSideDistance, float a_fRightSideDistance, float a_fLeftDistance, float a_fRightDistance, float a_fFrontMinDistance, bool a_bFrontContact)
    {
        float l_fSteering = 0.0f;
        float l_fNodeSteerInput = m_vRelativePositionFromWayPoint.x / m_vRelativePositionFromWayPoint.magnitude;
        float l_fRight = 1.0f;
        float l_fLeft = 1.0f;
        float l_fRightSide = 1.0f;
        float l_fLeftSide = 1.0f;

        if ((a_fLeftSideDistance == 0.0f && a_fLeftDistance == 0.0f && a_fRightDistance > 0.0f)
            || (a_fRightDistance != 0.0f && a_fLeftDistance != 0.0f && a_fLeftDistance > a_fRightDistance)
            || (a_fLeftDistance == 0.0f && a_fFrontMinDistance > 0.0f)
            || (a_fRightDistance < a_fLeftDistance && a_fFrontMinDistance > 0.0f && a_fRightDistance != 0.0f)
            || (a_bFrontContact == false && a_fRightSideDistance > 0.0f))
        {
            // Something ahead gives the full negated waypoint steer; for example, waypoint steer
            // 0.4 gives -0.4.
            if (a_fFrontMinDistance > 0.0f)
            {
                l_fSteering = -1.0f * l_fNodeSteerInput;
            }
            else
            {
                // With nothing ahead, the steer is scaled by the nearer obstacle. Distances become
                // fractions of their probe length, a miss counts as 1, and the smaller fraction f
                // gives -steer * (1 - f). Example: a right side hit at 0.75 on a 3-unit probe
                // gives f = 0.25, so waypoint steer 0.4 yields -0.4 * 0.75 = -0.3.
                if (a_fRightSideDistance > 0.0f)
                {
                    l_fRightSide = a_fRightSideDistance / m_fLeftRightSideDistanceLength;
                }
                if (a_fRightDistance > 0.0f)
                {
                    l_fRight = a_fRightDistance / m_fLeftRightDistanceLength;
                }

                if (l_fRightSide < l_fRight)
                {
                    l_fSteering = -1.0f * l_fNodeSteerInput * (1.0f - l_fRightSide);
                }
                else
                {
                    l_fSteering = -1.0f * l_fNodeSteerInput * (1.0f - l_fRight);
                }

            }
        }

        // Runs only when neither right side probe hit; it follows the first block with left and
        // right swapped and keeps the waypoint steer's sign.
        if (a_fRightSideDistance == 0.0f)
        {
            if ((a_fRightDistance == 0.0f && a_fLeftDistance > 0.0f)
                    || (a_fRightDistance != 0.0f && a_fLeftDistance != 0.0f && a_fRightDistance > a_fLeftDistance)
                    || (a_fRightDistance == 0.0f && a_fFrontMinDistance > 0.0f)
                    || (a_fLeftDistance < a_fRightDistance && a_fFrontMinDistance > 0.0f && a_fLeftDistance != 0.0f)
                    || (a_bFrontContact == false && a_fLeftSideDistance > 0.0f))
            {
                if (a_fFrontMinDistance > 0.0f)
                {
                    // For example, waypoint steer -0.2 stays -0.2.
                    l_fSteering = 1.0f * l_fNodeSteerInput;
                }
                else
                {
                    if (a_fLeftSideDistance > 0.0f)
                    {
                        l_fLeftSide = a_fLeftSideDistance / m_fLeftRightSideDistanceLength;
                    }
                    if (a_fLeftDistance > 0.0f)
                    {
                        l_fLeft = a_fLeftDistance / m_fLeftRightDistanceLength;
                    }

                    if (l_fLeftSide < l_fLeft)
                    {
                        l_fSteering = 1.0f * l_fNodeSteerInput * (1.0f - l_fLeftSide);
                    }
                    else
                    {
                        l_fSteering = 1.0f * l_fNodeSteerInput * (1.0f - l_fLeft);
                    }
                }

            }

        }

        return l_fSteering;
    }
}
