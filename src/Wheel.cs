/*
 * Builds and drives one car wheel. create makes a WheelCollider at the wheel model, tunes it from
 * static suspension and friction settings, and moves the model under a new steer or drive column
 * object. Update then places the model at the ground hit or at full suspension drop, turns the
 * steer column, and spins the tire. SetupSuspension and SetupFrictionCurve must run before create,
 * because create reads the static values they set.
 */
using UnityEngine;

public class Wheel
{
	public	WheelCollider	collider;
	public	Transform		colliderTransform;
    private Transform       mWheelGraphic;
    private Transform       mTireGraphic;

	public 	bool			driveWheel;
	public 	bool			steerWheel;
	
	public 	Vector3		lastEmitPosition	= Vector3.zero;
	public 	float			lastEmitTime		= Time.time;
	
	public 	Vector3		wheelVelo			= Vector3.zero;
	public 	Vector3		groundSpeed			= Vector3.zero;
	
	public 	int			lastSkidmark		= -1;
    
    private const float WFC_EXTREMUM_SLIP   = 1;
    private const float WFC_EXTREMUM_VALUE  = 400;
    private const float WFC_ASYMPTOTE_SLIP  = 2;
    private const float WFC_ASYMPTOTE_VALUE = 200;
    private const float WFC_STIFFNESS       = 1;

    

    public struct SuspensionInfo
    {
        public SuspensionInfo(float _range, float _damper, float _springFront, float _springRear)
        {
            Range = _range;
            Damper = _damper;
            SpringFront = _springFront;
            SpringRear = _springRear;
        }
        public float Range;
        public float Damper;
        public float SpringFront;
        public float SpringRear;
    }

    /// <summary>
    /// Stays at default zero values until SetupSuspension runs.
    /// </summary>
    private static SuspensionInfo Suspension { get; set; }
    private static WheelFrictionCurve FrictionCurve { get; set; }
    
    private float GripFactor { get; set; }

    /// <summary>
    /// Shared by every wheel, and each create call overwrites it with the latest tire's half
    /// height.
    /// </summary>
    public static float Radius { get; private set; }

    public static Wheel create(Transform _wheelTransform, Transform _parent, bool _isFrontWheel)
    {
        var go = new GameObject(_wheelTransform.name + " Collider");
        go.transform.position = _wheelTransform.position;
        go.transform.parent = _parent;
        go.transform.rotation = _wheelTransform.rotation;

        // suspensionSpring is a struct, so it is copied, edited and then written back.
        var wheelCollider = (WheelCollider)go.AddComponent(typeof(WheelCollider));
        wheelCollider.suspensionDistance = Suspension.Range;
        var js = wheelCollider.suspensionSpring;
        if (_isFrontWheel)
        {
            js.spring = Suspension.SpringFront;
        }
        else
        {
            js.spring = Suspension.SpringRear;
        }
        js.damper = Suspension.Damper;
        wheelCollider.suspensionSpring = js;

        var ret = new Wheel();
        // Each wheel starts at grip 1, which the friction curve set below has.
        ret.GripFactor = 1;

        ret.collider = wheelCollider;
        ret.colliderTransform = wheelCollider.transform;

        // Only sideways friction is replaced; forward friction keeps the collider's default.
        wheelCollider.sidewaysFriction = FrictionCurve;
        
        ret.mWheelGraphic = _wheelTransform;
        var transforms     = _wheelTransform.GetComponentsInChildren<Transform>();
        // GetComponentsInChildren lists the wheel transform itself first, so index 1 is its first
        // descendant. A wheel model with no child throws here.
        ret.mTireGraphic   = transforms[1];

        // If the tire has no renderer of its own, the first Renderer below it supplies the bounds.
        var renderer = ret.mTireGraphic.renderer;
        if (renderer == null)
        {
            renderer = ret.mTireGraphic.GetComponentInChildren<Renderer>();
        }
        // Half the rendered height; for example, a tire 0.7 tall gives a radius of 0.35.
        Radius = renderer.bounds.size.y / 2;
        ret.collider.radius = Radius;

        if (_isFrontWheel)
        {
            ret.steerWheel = true;

            go = new GameObject(_wheelTransform.name + " Steer Column");
            go.transform.position = _wheelTransform.position;
            go.transform.rotation = _wheelTransform.rotation;
            go.transform.parent = _parent;

            // With the model under the column, Update steers by rotating the column and spins the
            // tire separately.
            _wheelTransform.parent = go.transform;
        }
        else
        {
            go = new GameObject(_wheelTransform.name + " Drive Column");
            go.transform.position = _wheelTransform.position;
            go.transform.rotation = _wheelTransform.rotation;
            go.transform.parent = _parent;

            _wheelTransform.parent = go.transform;

            ret.driveWheel = true;
        }

        return ret;
    }

	public bool Update(Rigidbody _carRigidBody, float _throttle, float _steer, int _maxTurn, bool _handbrake, out WheelHit _wh)
	{
        var ret = false;
        // Returns true only when grounded, and GetGroundHit fills _wh.
        if (collider.GetGroundHit(out _wh))
        {
            // The hit point's local y is negative below the collider, so adding Radius rests the
            // tire on the ground. For example, a hit at -0.5 with Radius 0.35 puts the model 0.15
            // below.
            mWheelGraphic.localPosition = colliderTransform.up * (Radius + colliderTransform.InverseTransformPoint(_wh.point).y);

            wheelVelo = _carRigidBody.GetPointVelocity(_wh.point);
            groundSpeed = mWheelGraphic.InverseTransformDirection(wheelVelo);

            ret = true;
        }
        else
        {
            mWheelGraphic.position = colliderTransform.position + -colliderTransform.up * Suspension.Range;

            if (steerWheel)
            {
                wheelVelo *= 0.9f;
            }
            else
            {
                // Throttle 0 keeps 90 percent of the velocity, and throttle 1 zeroes it.
                wheelVelo *= 0.9f * (1 - _throttle);
            }
        }

        if (steerWheel)
        {
            var te = mWheelGraphic.parent.localEulerAngles;
            // For example, steer 0.5 with _maxTurn 30 turns the column 15 degrees.
            te.y = _steer * _maxTurn;
            mWheelGraphic.parent.localEulerAngles = te;

            // groundSpeed only changes on ground contact, so an airborne tire keeps its last spin
            // rate. Spin is groundSpeed.z/Radius in rad/s for this frame, converted to degrees:
            // 10/0.5 gives 20 rad/s, about 22.9 degrees over 0.02 s.
            mTireGraphic.Rotate(Vector3.right * (groundSpeed.z / Radius) * Time.deltaTime * Mathf.Rad2Deg);
        }
        else
        {
            // A held handbrake stops the drive tire's visual spin.
            if (!_handbrake && driveWheel)
            {
                mTireGraphic.Rotate(Vector3.right * (groundSpeed.z / Radius) * Time.deltaTime * Mathf.Rad2Deg);
            }
        }

        return ret;
	}

    /// <summary>
    /// The curve rises to 400 at slip 1, then falls to 200 from slip 2 on.
    /// </summary>
    public static void SetupFrictionCurve()
    {
        WheelFrictionCurve wfc;
        wfc = new WheelFrictionCurve();
        wfc.extremumSlip = WFC_EXTREMUM_SLIP;
        wfc.extremumValue = WFC_EXTREMUM_VALUE;
        wfc.asymptoteSlip = WFC_ASYMPTOTE_SLIP;
        wfc.asymptoteValue = WFC_ASYMPTOTE_VALUE;
        wfc.stiffness = WFC_STIFFNESS;

        FrictionCurve = wfc;
    }

    public static void SetupSuspension(float _range, float _damper, float _springFront, float _springRear)
    {
        Suspension = new SuspensionInfo(_range, _damper, _springFront, _springRear);
    }

    public void AdjustFrictionCurve(float _gripFactor)
    {
        // Repeating the value last set on this wheel leaves its collider unchanged.
        if (_gripFactor != GripFactor)
        {
            GripFactor = _gripFactor;

            WheelFrictionCurve wfc = new WheelFrictionCurve();

            wfc.extremumValue = WFC_EXTREMUM_VALUE;
            wfc.asymptoteValue = WFC_ASYMPTOTE_VALUE;
            wfc.extremumSlip = WFC_EXTREMUM_SLIP;
            wfc.asymptoteSlip = WFC_ASYMPTOTE_SLIP;
            // Only stiffness follows the grip factor; for example, grip 0.5 halves it to 0.5.
            wfc.stiffness = WFC_STIFFNESS * GripFactor;

            collider.sidewaysFriction = wfc;
        }
    }
}
