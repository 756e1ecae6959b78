/*
 * Drives one car toward a moving target point and renders its effects. Awake caches components and
 * subscribes to card and race-start events. Start must run its setup steps in order before any
 * update. FixedUpdate applies drag, downforce, throttle force and steering rotation while the game
 * is in the Race or End state. UpdateController runs the per-frame logic. During the race it turns
 * the target into mThrottle and mSteer, then updates wheels, engine, airborne state and effects
 * from those values; at the end it brakes the car to a stop. DragMultiplier.x is shared state: the
 * handbrake lowers it, a coroutine restores it, and drag and steering both check it to detect
 * drifting.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class Car : MonoBehaviour
{
    /// <summary>
    /// Dirt alpha gained per second on loose terrain, so a clean car reaches full dirt (1) after 20
    /// seconds of dirt, loam, mud or sand.
    /// </summary>
    private const float DIRT_SPEED = 0.05f;
    /// <summary>
    /// The handbrake multiplies the baseline sideways drag by this, halving it.
    /// </summary>
    private const float HANDBRAKE_X_DRAG_FACTOR = 0.5f;
    /// <summary>
    /// Seconds the wrong-shape card effect lasts, counted down in UpdateWrongShapeBehaviour.
    /// </summary>
    private const float WRONG_SHAPE_EFFECT_DURATION = 3f;
    /// <summary>
    /// Scales the extra oscillating steer that the wrong-shape effect adds to mSteer.
    /// </summary>
    private const float WRONG_SHAPE_EFFECT_STEER_FACTOR = 0.7f;
    private const float WRONG_SHAPE_EFFECT_BRAKE_FACTOR = 0.1f;
    /// <summary>
    /// The wrong-shape braking phase holds full reverse throttle until speed drops below this
    /// fraction of TopSpeed.
    /// </summary>
    private const float WRONG_SHAPE_EFFECT_MIN_SPEED_FACTOR = 0.1f;
    /// <summary>
    /// Calls without skidding before a drift ends; the counter must also be at this value for a new
    /// drift to start.
    /// </summary>
    private const int IS_DRIFTING_FRAME_COUNT = 20;

    //////////////////////////////////////////
    //////TWEAKING PARAMETERS FOR INSPECTOR//
    /////////////////////////////////////////
    //those have to be public because they get configured in the prefab model of the car
    public float START_CAR_OFFSET;
    /// <summary>
    /// These four suspension values are handed to Wheel.SetupSuspension once, in
    /// SetupWheelColliders.
    /// </summary>
    public float SuspensionRange;
    public float SuspensionDamper;
    public float SuspensionSpringFront;
    public float SuspensionSpringRear;
    /// <summary>
    /// Per-axis drag in car-local space; x is the sideways component that the handbrake lowers and
    /// StopHandbraking restores.
    /// </summary>
    public Vector3 DragMultiplier;
    public Transform[] FrontWheels;
    public Transform[] RearWheels;
    /// <summary>
    /// Entered in miles per hour and converted to metres per second once in InitOnce; all later
    /// code sees metres per second.
    /// </summary>
    public float TopSpeed; //MAX SPEED
    public int NumberOfGears; //USED TO FEED THE POWEROUTPUT CURVE TO FIND THE RIGHT TURNING SPEED PROPORTION
    /// <summary>
    /// EvaluateSpeedToTurn blends from MaximumTurn at standstill to MinimumTurn at half the target
    /// speed and above.
    /// </summary>
    public int MaximumTurn;
    public int MinimumTurn;
    //how often will the car reset if it flipped over
    public float ResetTime;
    public Transform CenterOfMass;
    /// <summary>
    /// Init writes this to the global Time.timeScale, so it affects the whole game, not just this
    /// car.
    /// </summary>
    public float TimeScale;
    /// <summary>
    /// Multiplied by squared speed to give the downward force in UpdateDownwardForce.
    /// </summary>
    public float DownwardForceFactor;
    /// <summary>
    /// Fraction of TopSpeed set as forward velocity on the first Race physics step.
    /// </summary>
    public float InitialSpeed;

    //VARIABLES TO CACHE
    private Transform mTransform;
    private Rigidbody mRigidbody;
    private Wheel[] mWheels;
    private Engine mEngine;
    private bool mInitialVelocityApplied = false;
    /// <summary>
    /// Speed captured on the first End-state frame and used to scale brake torque; 0 means it has
    /// not been captured yet.
    /// </summary>
    private float mBeginOfEndSpeed = 0f;

    //variables related to the wrong shape card behaviour
    private bool mWrongShapeStop = false; //flag that triggers the behaviour
    /// <summary>
    /// Either -1 or 1, picked at random when the effect starts, so the wobble's first swing can go
    /// either way.
    /// </summary>
    private float mWrongShapeSteerDir = 0f;
    /// <summary>
    /// True during the effect's braking phase; once cleared it stays cleared until the next card.
    /// </summary>
    private bool mWrongShapeBreak = false;

    private float mThrottle;
    private float mSteer;
    private bool mHandbrake;
    /// <summary>
    /// Baseline sideways drag. While DragMultiplier.x is below it, drag and steering use their
    /// drifting branches.
    /// </summary>
    private float mInitialDragMultiplierX;
    private bool mCanSteer;
    private bool mCanDrive;
    private bool mIsAirborne = false;
    private bool mIsSkidding = false;
    private bool mIsDrifting = false;
    /// <summary>
    /// Counts down non-skidding calls during a drift; see UpdateDrifting.
    /// </summary>
    private int mIsDriftingFrameCounter;
    /// <summary>
    /// Set for any amount of overspeed, while brake lights need more than 1.2 m/s; see DriveLoop.
    /// </summary>
    private bool mIsBraking;
    private bool mBrakeLightsAreOn = false;
    private float mTargetSpeed = 0f;
    private float mResetTimer = 0f;
    private float mHandbrakeTime = 0f;
    /// <summary>
    /// Goes from 1 toward 0 while StopHandbraking restores drag, then is set to 0.
    /// </summary>
    private float mHandbrakeTimer;
    private float mWrongShapeTimer = 0f;

    // particle controller
    private ParticleController mRearSpray;
    private ParticleController mSideSpray;
    private ParticleController mFrontWheelsDust;
    private ParticleController mRearWheelsDust;

    //trail particles
    private List<ParticleSystem> mTrailParticles;
    private List<TrailRenderer> mTrailRenderers;

    // skidmarks
    private StreetDecals mStreetDecals;
    /// <summary>
    /// One entry per wheel index, passed by ref to UpdateTireMarks. Its size of 4 means the car may
    /// not have more than four wheels.
    /// </summary>
    private float[] mSkidmarkTime;

    //brakelights
    private Brakelights mBrakelights;

    //dirt
    private Material mCarDirtMaterial;
    private float mDirtFactor;

    //back fire
    private BackFire mBackFire;

    //car started flag
    private bool mCarStartedSoundPlayed = false;

    // events
    public event System.EventHandler<EventArgs> IsAirborne;
    public event System.EventHandler<EventArgs> HasLanded;

    public void NotifyIsAirborne()
    {
        if (IsAirborne != null)
        {
            IsAirborne(this, EventArgs.Empty);
        }
    }

    public void NotifyHasLanded()
    {
        if (HasLanded != null)
        {
            HasLanded(this, EventArgs.Empty);
        }
    }

    //Properties
    public float Throttle
    {
        get { return mThrottle; }
    }

    public Vector3 CurrentPosition
    {
        get { return mTransform.position; }
    }

    public Vector3 CurrentForwardVector
    {
        get { return mTransform.forward; }
    }

    public CarDriveInfo DriveInfo
    {
        get;
        set;
    }

    public float CurrentSpeed
    {
        get;
        private set;
    }

    /// <summary>
    /// Checks wheel indices 0 to 3 only, so the car needs at least four wheels.
    /// </summary>
    private bool AllWheelsInTheAir
    {
        get { return !(mWheels[0].collider.isGrounded || mWheels[1].collider.isGrounded || mWheels[2].collider.isGrounded || mWheels[3].collider.isGrounded); }
    }

    public bool BrakeLightsAreOn
    {
        get { return mBrakeLightsAreOn; }
    }

    /// <summary>
    /// Caches the transform and rigidbody and subscribes to static events. Because Awake runs
    /// before Start, a race start or card never reaches an unsubscribed car.
    /// </summary>
    void Awake()
    {
        mTransform = transform;
        mRigidbody = rigidbody;

        // The static events keep this car referenced until OnDestroy unsubscribes it.
        CardController.OnCardPlayed += new CardController.CardPlayedDelegate(onCardPlayed);
        World.RaceStarted += HandleRaceStarted;

        //disable damn blob shadow!
        if (!GameCore.EnableBlobShadow)
            transform.FindChild("Blob Shadow Controller").GetComponent<Projector>().enabled = false;
    }

    void OnDestroy()
    {
        // Removing a new delegate instance works because delegates compare equal by target and
        // method; removing CheckpointCleared is a no-op if SetUpVFX never added it.
        CardController.OnCardPlayed -= new CardController.CardPlayedDelegate(onCardPlayed);
        World.RaceStarted -= HandleRaceStarted;
        CheckpointController.CheckpointCleared -= HandleCheckpointCleared;
    }

    // Use this for initialization
    void Start()
    {
        // The order matters. InitOnce converts TopSpeed before Init copies it into mTargetSpeed,
        // and SetupEngine builds the gear table from that value. SetUpVFX needs the wheels already
        // created.
        InitOnce();
        Init();
        SetupWheelColliders();
        SetupCenterOfMass();
        SetupEngine();
        SetUpVFX();

        //disable damn blob shadow!
        if (!GameCore.EnableBlobShadow)
            transform.Find("Blob Shadow Controller").gameObject.SetActiveRecursively(false);
    }

    /// <summary>
    /// Runs once per Start. Calling it again would convert TopSpeed from mph a second time.
    /// </summary>
    private void InitOnce()
    {
        DriveInfo = World.Inst.CarDriveInfo;

        TopSpeed = CarHelper.Convert_Miles_Per_Hour_To_Meters_Per_Second(TopSpeed);
        // Read before any handbrake use, so it captures the unlowered sideways drag.
        mInitialDragMultiplierX = DragMultiplier.x;

        // make sure rigidbody will not be kinematic when re-started
        if (mRigidbody.isKinematic)
            mRigidbody.isKinematic = false;

        mInitialVelocityApplied = false;
    }

    //this is here because we want to restart after clicking replay at the end
    private void Init()
    {
        // Resets all driving state to its starting values so the car can run a race again.
        Time.timeScale = TimeScale;

        mThrottle = 0f;
        mSteer = 0f;
        mHandbrake = false;
        mCanSteer = true;
        mCanDrive = true;
        mIsAirborne = false;
        mIsSkidding = false;
        mIsBraking = false;
        mBrakeLightsAreOn = false;
        // Engine is built from this value; DriveLoop later rescales it each frame by the combined
        // SpeedFactor.
        mTargetSpeed = TopSpeed;
        mWrongShapeStop = false;
        mWrongShapeBreak = false;
        mWrongShapeSteerDir = 0f;

        // Starting full lets the first skid begin a drift at once.
        mIsDriftingFrameCounter = IS_DRIFTING_FRAME_COUNT;
        mResetTimer = 0f;
        mHandbrakeTime = 0f;
        mHandbrakeTimer = 1f;
        mWrongShapeTimer = 0f;

        mCarStartedSoundPlayed = false;
    }

    /// <summary>
    /// Front wheels fill the first indices and rear wheels follow. With two of each, indices 2 and
    /// 3 are the rear wheels that UpdateVFX uses for dirt decals.
    /// </summary>
    private void SetupWheelColliders()
    {
        //ADD WHEELS TO ARRAY TO MAKE IT EASY TO LOOP
        mWheels = new Wheel[FrontWheels.Length + RearWheels.Length];

        // Static friction and suspension settings are prepared before any Wheel.create call uses
        // them.
        Wheel.SetupFrictionCurve();
        Wheel.SetupSuspension(SuspensionRange, SuspensionDamper, SuspensionSpringFront, SuspensionSpringRear);

        int i = 0;
        foreach (var wheel in FrontWheels)
        {
            mWheels[i] = Wheel.create(wheel, mTransform, true);
            i++;
        }
        foreach (var wheel in RearWheels)
        {
            mWheels[i] = Wheel.create(wheel, mTransform, false);
            i++;
        }

        // set up brakes on all wheels
        foreach (Wheel wheel in mWheels)
        {
            // Holds the car still until HandleRaceStarted sets the torque back to 0.
            wheel.collider.brakeTorque = 1000;
        }
    }

    private void SetupCenterOfMass()
    {
        if (CenterOfMass != null)
        {
            // Uses the marker's local position, so the marker must be a direct child for the
            // offset to match the rigidbody's space.
            mRigidbody.centerOfMass = CenterOfMass.localPosition;
        }
    }

    private void SetupEngine()
    {
        mEngine = new Engine(mTargetSpeed, NumberOfGears);
    }

    private void SetUpVFX()
    {
        // setup backfire
        mBackFire = new BackFire(mTransform);

        // setup the brakelights
        mBrakelights = new Brakelights();

        // set up dirt
        mCarDirtMaterial = mTransform.FindChild("car_chassis").gameObject.renderer.materials[0];
        mDirtFactor = 0.0f;

        // ensure that particle systems are initialized
        if (Data.ParticleSystems == null)
        {
            // Particle data must exist before the ParticleController instances below are built.
            Data.LateInitialize();
        }

        // setup the different particle types
        mRearSpray = new ParticleController(ParticleSystemType.RearSpray, this);
        mSideSpray = new ParticleController(ParticleSystemType.SideSpray, this);
        mFrontWheelsDust = new ParticleController(ParticleSystemType.FrontWheelsDust, this);
        mRearWheelsDust = new ParticleController(ParticleSystemType.RearWheelsDust, this);

        // find car sub-object holding all trail particles
        Transform particleTransform = mTransform.FindChild("Particles").FindChild("Trails");
        
        // Only the Trails child is null-checked. The checkpoint handler is subscribed only when
        // that child exists, so the trail lists it walks are always filled.
        if (particleTransform != null)
        {
            mTrailParticles = new List<ParticleSystem>(particleTransform.GetComponentsInChildren<ParticleSystem>());
            mTrailRenderers = new List<TrailRenderer>(particleTransform.GetComponentsInChildren<TrailRenderer>());

            // subscribe to checkpoint cleared event to turn on/off trail
            CheckpointController.CheckpointCleared += HandleCheckpointCleared;
        }

        // setup skidmarks
        
        if (GameObject.Find("/VisualFX/Skidmarks"))
        {
            // Looked up by absolute scene path; UpdateWheels and UpdateVFX use the result on every
            // update.
            mStreetDecals = GameObject.Find("/VisualFX/Skidmarks").GetComponent<StreetDecals>();
        }
        
        mSkidmarkTime = new float[4];
    }

    /// <summary>
    /// Physics step. Both the Race and End branches apply the same forces; only Race adds the
    /// one-time launch velocity. The Pre state and a paused game apply nothing.
    /// </summary>
    void FixedUpdate()
    {
        if (World.Inst.GamePaused)
        {
            return;
        }

        if (GameSessionManager.SessionData.CurrentGameplayState == GameSessionManager.GameplayState.Race)
        {
            if (!mInitialVelocityApplied)
            {
                // Launches the car at InitialSpeed × TopSpeed along its forward axis. The flag
                // makes this happen only once.
                mRigidbody.velocity = rigidbody.transform.forward * TopSpeed * InitialSpeed;
                mInitialVelocityApplied = true;
            }

            // Converts world velocity into car-local axes (x sideways, z forward). CurrentSpeed is
            // its full magnitude, including sideways and vertical motion.
            Vector3 relativeVelocity = mTransform.InverseTransformDirection(mRigidbody.velocity);
            CurrentSpeed = relativeVelocity.magnitude;

            UpdateDrag(relativeVelocity);
            UpdateDownwardForce();
            ApplyThrottle(mCanDrive, relativeVelocity);
            ApplySteering(mCanSteer, relativeVelocity);
        }
        else if (GameSessionManager.SessionData.CurrentGameplayState == GameSessionManager.GameplayState.End)
        {
            Vector3 relativeVelocity = mTransform.InverseTransformDirection(mRigidbody.velocity);
            CurrentSpeed = relativeVelocity.magnitude;

            UpdateDrag(relativeVelocity);
            UpdateDownwardForce();
            ApplyThrottle(mCanDrive, relativeVelocity);
            ApplySteering(mCanSteer, relativeVelocity);
        }
    }

    /// <summary>
    /// Per-frame logic. In Race, DriveLoop runs first so mThrottle and mSteer are fresh before the
    /// wrong-shape effect adjusts them and the wheels and engine read them.
    /// </summary>
    public void UpdateController()
    {
        if (GameSessionManager.SessionData.CurrentGameplayState == GameSessionManager.GameplayState.Race)
        {
            // don't forget to start!
            if (!mCarStartedSoundPlayed)
            {
                mCarStartedSoundPlayed = true;
                SoundController.Instance.PlayCarStartSound();
            }

            Vector3 relativeVelocity = mTransform.InverseTransformDirection(mRigidbody.velocity);

            DriveLoop(relativeVelocity);

            UpdateWrongShapeBehaviour();
            Check_If_Car_Is_Flipped();
            UpdateWheels(relativeVelocity);
            UpdateEngine(relativeVelocity);
            CalculateState();
            UpdateVFX();
        }
        else if (GameSessionManager.SessionData.CurrentGameplayState != GameSessionManager.GameplayState.Pre)
        {
            if (GameSessionManager.SessionData.CurrentGameplayState == GameSessionManager.GameplayState.End)
            {
                // Captured once. If the speed is exactly 0 at that moment, it is tried again on
                // the next frame.
                if (mBeginOfEndSpeed == 0)
                {
                    mBeginOfEndSpeed = CurrentSpeed;
                }
                // Snaps a slow car to a full stop and stops the wheel dust.
                if (mRigidbody.velocity.magnitude < Props.CAR_MIN_SPEED_AT_END_TO_STOP && mRigidbody.velocity != Vector3.zero)
                {
                    mRigidbody.velocity = Vector3.zero;
                    mFrontWheelsDust.Stop();
                    mRearWheelsDust.Stop();
                }
                
                var relativeVelocity = mTransform.InverseTransformDirection(mRigidbody.velocity);

                foreach (Wheel wheel in mWheels)
                {
                    // Harder braking for a faster finish: entering End at full TopSpeed gives 100
                    // × 1 / 0.5 = 200; at half TopSpeed it gives 100.
                    wheel.collider.brakeTorque = 100 * (mBeginOfEndSpeed / TopSpeed) / 0.5f;
                }

                mThrottle = 0;
                // Zero throttle with a slight fixed steer, which UpdateWheels passes to the
                // wheels.
                mSteer = -0.25f;

                // Effects are skipped once the car has been stopped.
                if (mRigidbody.velocity != Vector3.zero)
                    UpdateVFX();

                UpdateWheels(relativeVelocity);
                UpdateEngine(relativeVelocity);
            }
        }

        // Runs in every state, including Pre.
        UpdateSFX();
    }

    /// <summary>
    /// Only sets a flag. The effect starts on the next Race-state UpdateController call.
    /// </summary>
    public void TriggerWeirdCardBehaviour()
    {
        mWrongShapeStop = true;
    }

    private void UpdateSurfaceSoundEffect()
    {
        SoundController.Instance.PlaySurfaceSound(!AllWheelsInTheAir);
    }

    /// <summary>
    /// Drift sound with a delay before it ends. A drift starts when skidding resumes with a full
    /// counter; continued skidding refills the counter; 20 calls without skidding end it. Leaving
    /// the ground ends it at once.
    /// </summary>
    private void UpdateDrifting()
    {
        if (!AllWheelsInTheAir)
        {
            if (mIsDrifting && mIsSkidding)
            {
                mIsDriftingFrameCounter = IS_DRIFTING_FRAME_COUNT;
            }

            if (mIsSkidding && mIsDriftingFrameCounter >= IS_DRIFTING_FRAME_COUNT && !mIsDrifting)
            {
                mIsDrifting = true;
                SoundController.Instance.PlayDriftSound();
            }
            if (mIsDrifting && !mIsSkidding)
            {
                mIsDriftingFrameCounter--;
                if (mIsDriftingFrameCounter <= 0)
                {
                    mIsDriftingFrameCounter = IS_DRIFTING_FRAME_COUNT;
                    mIsDrifting = false;
                    SoundController.Instance.StopDriftSound();
                }
            }
        }
        else
        {
            if (mIsDrifting)
            {
                mIsDriftingFrameCounter = IS_DRIFTING_FRAME_COUNT;
                mIsDrifting = false;
                SoundController.Instance.StopDriftSound();
            }
        }
    }

    private void UpdateWrongShapeBehaviour()
    {
        // if the card was played this frame, do the rest
        if (mWrongShapeStop)
        {
            mWrongShapeStop = false;
            mWrongShapeTimer = WRONG_SHAPE_EFFECT_DURATION;
            // Random.Range(-1, 1) > 0 picks -1, otherwise 1.
            mWrongShapeSteerDir = UnityEngine.Random.Range(-1f, 1f) > 0 ? -1f : 1f;
            mWrongShapeBreak = true;
        }

        if (mWrongShapeTimer > 0f)
        {
            if (mWrongShapeBreak)
            {
                // Full reverse throttle while above 10% of TopSpeed. Once below, braking ends for
                // the rest of the effect even if the car speeds up again.
                if (mRigidbody.velocity.magnitude > TopSpeed * WRONG_SHAPE_EFFECT_MIN_SPEED_FACTOR)
                {
                    mThrottle = -1;
                }
                else
                {
                    mWrongShapeBreak = false;
                }
            }

            // The wobble is eased by 1 - speed/TopSpeed, so it is strongest when slow and 0 at
            // TopSpeed. sin(timer × 1.1π) covers 3.3π over the 3-second countdown, about 1.65
            // swings.
            mSteer += Easing.Linear.easeIn(1 - (mRigidbody.velocity.magnitude / TopSpeed))
                        * WRONG_SHAPE_EFFECT_STEER_FACTOR * mWrongShapeSteerDir * Mathf.Sin(mWrongShapeTimer * 3.3f * Mathf.PI / 3);

            mWrongShapeTimer -= Time.deltaTime;
        }
    }

    /// <summary>
    /// Turns the track target into throttle and steer, applies the handbrake state, and finishes
    /// the race once progress reaches the track's end.
    /// </summary>
    private void DriveLoop(Vector3 relativeVelocity)
    {
        Vector3 carPos = mTransform.position;
        float forwardSpeed = relativeVelocity.magnitude;

        //Handle Drifting
		Handbrake(DriveInfo.TrackValues.HandbrakeEnabled);

        //decide what direction to target the car to
        mTargetSpeed = TopSpeed * DriveInfo.SpeedFactor;
        float speedDifference = mTargetSpeed - forwardSpeed;
        // Speed over target gives negative throttle. Brake lights need more than 1.2 m/s over
        // target.
        mBrakeLightsAreOn = (speedDifference < -1.2f);
        mIsBraking = (speedDifference < 0);
        // Throttle is the speed gap relative to target. With a 40 m/s target, going 30 gives 0.25
        // and going 50 gives -0.25; at standstill it is 1.
        mThrottle = speedDifference / mTargetSpeed;

        //Get vector from A to B
        Vector3 targetVector = DriveInfo.TrackValues.CarTarget - carPos;
        // Target direction in car-local axes, normalised so x is the sine of its angle off
        // straight ahead.
        Vector3 localTargetDirection = mTransform.InverseTransformDirection(targetVector).normalized;

        // this is the real place where we calculate the steering amount.
        mSteer = 0;

        // A target behind the car gives full lock toward its side (x of exactly 0 gives -1). A
        // target ahead gives asin(x) in radians, for example x = 0.5 gives about 0.52, up to about
        // 1.57.
        if (localTargetDirection.z < 0.0f)
        {
            mSteer = localTargetDirection.x > 0.0f ? 1.0f : -1.0f;
        }
        else
        {
            mSteer = Mathf.Asin(localTargetDirection.x);	
        }

        //MAKE SURE HE HASN'T FINISHED THE CIRCUIT
        if (DriveInfo.TrackValues.CurrentCarProgress >= World.Inst.TrackController.EndTrackProgress)
        {
            AudioController.Play("crowd", AudioHolder.AudioHolderTransform);
			// Track length × 0.001 is added to the kilometre total; achievement progress is that
			// total over 100, clamped to 0–1.
			GameProgressManager.Instance.TotalKilometers += World.Inst.TrackController.CurrentTrack.m_trackLength * 0.001f;
			AchievementManager.Instance.RegisterAchievement(AchievementType.AccumulateKilometers, 
												Mathf.Clamp01(GameProgressManager.Instance.TotalKilometers / 100f));
            World.Inst.FinishRace();
        }
    }

    /// <summary>
    /// localEulerAngles.z is in [0, 360), so a roll between 80 and 280 degrees counts as flipped.
    /// Any upright frame resets the timer, so the tilt has to last without a break.
    /// </summary>
    private void Check_If_Car_Is_Flipped()
    {
        // Find out if car is flipped before we acted anything else
        if (this.transform.localEulerAngles.z > 80)
        {
            if (this.transform.localEulerAngles.z < 280)
            {
                mResetTimer += Time.deltaTime;
            }
            else
                mResetTimer = 0;
        }
        else
            mResetTimer = 0;


        if (mResetTimer > ResetTime)
        {
            FlipCar();
        }
    }

    private void UpdateWheels(Vector3 relativeVelocity)
    {
        //UPDATE TIRE RENDERING + STEERING
        for (int i = 0; i < mWheels.Length; i++)
        {
            //update grip factor
            if (mWheels[i].driveWheel)
            {
                // Grip from cards, terrain and track is applied to drive wheels only.
                mWheels[i].AdjustFrictionCurve(DriveInfo.GripFactor);
            }

            //update the wheel
            WheelHit hit;
            bool isGrounded = mWheels[i].Update(mRigidbody, mThrottle, mSteer, MaximumTurn, DriveInfo.TrackValues.HandbrakeEnabled, out hit);
            
            // skidmarks is the method that returns whether we are skidding or not
            if (isGrounded)
            {
                // Each grounded wheel overwrites mIsSkidding, so after the loop it holds the
                // result of the last grounded wheel checked.
                mIsSkidding = mStreetDecals.UpdateTireMarks(mWheels[i], hit, mTransform, mRigidbody, DriveInfo.TrackValues.HandbrakeEnabled, ref mSkidmarkTime[i]);
            }
            // if not grounded, reset skidmark time and last skidmark
            else
            {
                mSkidmarkTime[i] = 0.0f;
                // -1 marks that the wheel has no previous skidmark to continue from.
                mWheels[i].lastSkidmark = -1;
            }
        }
    }

    private void UpdateEngine(Vector3 relativeVelocity)
    {
        mEngine.Update(relativeVelocity, mThrottle);
    }

    /// <summary>
    /// The car counts as airborne only when no grounded wheel can steer or drive. The events fire
    /// only on a change of state.
    /// </summary>
    private void CalculateState()
    {
        //Check if we can steer,drive or if we're airborne
        mCanDrive = false;
        mCanSteer = false;
        foreach (Wheel wheel in mWheels)
        {
            if (wheel.collider.isGrounded)
            {
                if (wheel.steerWheel)
                    mCanSteer = true;
                if (wheel.driveWheel)
                    mCanDrive = true;
            }
        }
        
        if (!mCanSteer && !mCanDrive)
        {
            if (!mIsAirborne)
            {
                mIsAirborne = true;
                NotifyIsAirborne();
            }
        }
        else
        {
            if (mIsAirborne)
            {            
                mIsAirborne = false;
                NotifyHasLanded();
            }
        }
    }

    private void UpdateVFX()
    {
        // Backfire
        if (GameCore.EnableBackfire)
        {
            mBackFire.Update(mIsBraking, mIsSkidding);
        }

        // Brakelights
        mBrakelights.Update(mBrakeLightsAreOn);
        
        // dirt, muhhahahahaaaa
        if (DriveInfo.TerrainValues.Type == TerrainType.Dirt ||
            DriveInfo.TerrainValues.Type == TerrainType.Loam ||
            DriveInfo.TerrainValues.Type == TerrainType.Mud ||
            DriveInfo.TerrainValues.Type == TerrainType.Sand)
        {
            // Nothing in this class lowers the dirt after SetUpVFX sets it to 0, so it only builds
            // up to the clamp.
            mDirtFactor += Time.deltaTime * DIRT_SPEED;
        }
        mDirtFactor = Mathf.Clamp01(mDirtFactor);
        mCarDirtMaterial.SetFloat("_DirtAlpha", mDirtFactor);
        
        // VFX PARTICLES
        mRearSpray.Update();
        mSideSpray.Update();
        mFrontWheelsDust.Update();
        mRearWheelsDust.Update();

        // The dirt distance grows with speed relative to target: at target speed it is
        // dirtMinDistanceBehindCar plus the full dirtDistVelocityComponent.
        float minDist = mStreetDecals.dirtMinDistanceBehindCar + (mRigidbody.velocity.magnitude / mTargetSpeed) * mStreetDecals.dirtDistVelocityComponent;

        // Alternates the two rear wheels on even and odd frames, so each places dirt every other
        // frame.
        if (Time.frameCount % 2 == 0)
        {
            if (mWheels[2].collider.isGrounded)
            {
                mStreetDecals.UpdateDirt(mWheels[2].colliderTransform, mTransform, minDist);
            }
        }
        else
        {
            if (mWheels[3].collider.isGrounded)
            {
                mStreetDecals.UpdateDirt(mWheels[3].colliderTransform, mTransform, minDist);
            }
        }
    }

    private void UpdateSFX()
    {
        UpdateSurfaceSoundEffect();
        UpdateDrifting();

        if (GameSessionManager.SessionData.CurrentGameplayState == GameSessionManager.GameplayState.End)
        {
            SoundController.Instance.StopCarMotorSound(0.2f);
        }
    }

    /// <summary>
    /// Quadratic drag per local axis: -v|v| keeps the sign opposing motion. For example, vz = 10
    /// gives -100 × DragMultiplier.z.
    /// </summary>
    private void UpdateDrag(Vector3 relativeVelocity)
    {
        var relativeVelocitySquared = new Vector3(-relativeVelocity.x * Mathf.Abs(relativeVelocity.x),
                                                  -relativeVelocity.y * Mathf.Abs(relativeVelocity.y),
                                                  -relativeVelocity.z * Mathf.Abs(relativeVelocity.z));

        var dragForce = Vector3.Scale(DragMultiplier, relativeVelocitySquared);

        if (mInitialDragMultiplierX > DragMultiplier.x)
        {
            // Handbrake drag X is below its initial value here, so sideways drag is divided by
            // speed relative to half the target speed: at exactly mTargetSpeed/2 it is unchanged,
            // and faster cars slide more. At a standstill there is no drag to divide.
            if (relativeVelocity.magnitude > 0f)
                dragForce.x /= (relativeVelocity.magnitude / (mTargetSpeed / 2f));
            // Forward drag is doubled when moving straight along the car and left unchanged when
            // sliding fully sideways.
            dragForce.z *= (1f + Mathf.Abs(Vector3.Dot(mRigidbody.velocity.normalized, mTransform.forward)));
            // Adds the velocity scaled by speed/target, capped at 1.
            dragForce += mRigidbody.velocity * Mathf.Clamp01((mRigidbody.velocity.magnitude / mTargetSpeed));
        }
        else
        {
            // Outside a drift, sideways drag scales with target/speed, so at half the target speed
            // it is doubled.
            dragForce.x *= (mTargetSpeed / relativeVelocity.magnitude);
        }

        // Below 5 m/s of sideways slip without the handbrake, linear drag replaces the quadratic
        // drag; vx = 2 gives -2 × DragMultiplier.x.
        if (Mathf.Abs(relativeVelocity.x) < 5f && !DriveInfo.TrackValues.HandbrakeEnabled)
        {
            dragForce.x = -relativeVelocity.x * DragMultiplier.x;
        }

        // The local force is turned into world axes and scaled by mass and the step time.
        mRigidbody.AddForce(mTransform.TransformDirection(dragForce) * mRigidbody.mass * Time.deltaTime);
    }

    private void UpdateDownwardForce()
    {
        // Grows with squared speed: a factor of 0.5 at 20 m/s pushes down with 200.
        float kForceApplied = DownwardForceFactor * mRigidbody.velocity.sqrMagnitude;
        mRigidbody.AddForce(kForceApplied * -base.transform.up);
    }

    private void ApplyThrottle(bool canDrive, Vector3 relativeVelocity)
    {
        if (canDrive)
        {
            float accel = 0f;
            float breakforce = 0f;

            // Throttle in the direction of travel uses engine power, unless the handbrake is on.
            // Throttle against it brakes with gear 1's force, signed by the throttle.
            if (CarHelper.HaveTheSameSign(relativeVelocity.z, mThrottle))
            {
                if (!DriveInfo.TrackValues.HandbrakeEnabled)
                {
                    accel = Mathf.Sign(mThrottle) * mEngine.CurrentPower * mRigidbody.mass;
                }
            }
            else
            {
                breakforce = Mathf.Sign(mThrottle) * (mEngine.GetForceValueForGear(1) * mRigidbody.mass);
            }

            float totalThrottle = accel + breakforce;

            // Scaled by the combined card and track acceleration factor.
            mRigidbody.AddForce(mTransform.forward * Time.deltaTime * totalThrottle * DriveInfo.AccelerationFactor);
        }
    }

    private void ApplySteering(bool canSteer, Vector3 relativeVelocity)
    {
        if (canSteer)
        {
			//determine frontWheel axis length and relative velocity the car should turn at
			float sinSteer = Mathf.Sin((90f - mSteer * 30f) * Mathf.Deg2Rad);
			float frontWheelsLength = 3f / sinSteer;
			float maxYawSpeedKmH = EvaluateSpeedToTurn(mRigidbody.velocity.magnitude);
			
			//angular rotation in rad
			float angularRotationSteer = Mathf.Clamp(relativeVelocity.z / frontWheelsLength, -maxYawSpeedKmH / 10f, maxYawSpeedKmH / 10f);
		    
			//apply the rotation around an arc (created by the two front wheels).
			//This arc needs to be recreated when the car changes speed to make the car obey the laws of nature.
			var approximateTouchpoint = mTransform.position + mTransform.right*frontWheelsLength*mSteer;
			// Rotates about a point beside the car whose side and distance follow mSteer. The
			// angle is scaled by mSteer again, so zero steer does not rotate.
			mTransform.RotateAround(approximateTouchpoint, mTransform.up, angularRotationSteer * Mathf.Rad2Deg * Time.deltaTime * mSteer);

            //apply vel x for counter steering
            if (mInitialDragMultiplierX > DragMultiplier.x)
            {
                float counterSteer = Mathf.Sign(mSteer);

                // With no steer input, the direction comes from a random value when the yaw rate
                // is under 1, otherwise from the yaw rate itself.
                if (mSteer == 0f)
                {
                    if (Mathf.Abs(mRigidbody.angularVelocity.y) < 1f)
                    {
                        counterSteer = UnityEngine.Random.Range(-1f, 1f);
                    }
                    else
                    {
                        counterSteer = mRigidbody.angularVelocity.y;
                    }
                }

                mTransform.RotateAround(
                    mTransform.TransformPoint((FrontWheels[0].localPosition + FrontWheels[1].localPosition) * 0.5f),
                    mTransform.up, 
                    mRigidbody.velocity.magnitude * Mathf.Clamp01(1f - (mRigidbody.velocity.magnitude / mTargetSpeed)) * counterSteer * Time.deltaTime * 2f);
            }
        }
    }

    /// <summary>
    /// Acts only on changes of state. Pressing halves sideways drag and stores the time. Releasing
    /// restores drag over the time it was held, capped at 5 s, so a 2-second hold recovers over 2
    /// seconds.
    /// </summary>
    private void Handbrake(bool brake)
    {
        if (brake)
        {
            if (!mHandbrake)
            {
                mHandbrake = true;
                mHandbrakeTime = Time.time;
                DragMultiplier.x = mInitialDragMultiplierX * HANDBRAKE_X_DRAG_FACTOR;
            }
        }
        else
        {
            if (mHandbrake)
            {
                mHandbrake = false;
                StartCoroutine(StopHandbraking(Mathf.Min(5f, Time.time - mHandbrakeTime)));
            }
        }
    }

    /// <summary>
    /// Position within the current gear's speed band, mapped from [0, 1] into [gear × 0.1, 1]. With
    /// gear speeds 10 and 17.5, gear 1 at 13.75 m/s gives 0.5 × 0.9 + 0.1 = 0.55.
    /// </summary>
    private float GetGearState()
    {
        var relativeVelocity = mTransform.InverseTransformDirection(mRigidbody.velocity);
        var gearAbove = mEngine.CurrentGear == 0 ? 0 : mEngine.GetSpeedForGear(mEngine.CurrentGear);
        return ((relativeVelocity.z - gearAbove) / (mEngine.GetSpeedForGear(mEngine.CurrentGear + 1) - gearAbove))
                        * (1f - (mEngine.CurrentGear * 0.1f)) + (mEngine.CurrentGear * 0.1f);
    }

    private void FlipCar()
    {
        // LookRotation with the default world up keeps the heading but sets the car upright.
        mTransform.rotation = Quaternion.LookRotation(mTransform.forward);
        mTransform.position += Vector3.up * 0.5f;
        mRigidbody.velocity = Vector3.zero;
        mRigidbody.angularVelocity = Vector3.zero;
        mResetTimer = 0;
        // Engine power is cleared so the car pulls away from zero after the reset.
        mEngine.ResetPower();
    }

    /// <summary>
    /// Above half the target speed the limit is MinimumTurn. Below, it is blended linearly: with
    /// Min 10, Max 30 and target 40, 10 m/s gives 10 + 0.5 × 20 = 20, times SteerFactor.
    /// </summary>
    private float EvaluateSpeedToTurn(float speed)
    {
        if (speed > mTargetSpeed / 2f)
        {
            return MinimumTurn * DriveInfo.SteerFactor;
        }
        else
        {
            float normSpeed = 1 - (speed / (mTargetSpeed / 2f));
            return (MinimumTurn + normSpeed * (MaximumTurn - MinimumTurn)) * DriveInfo.SteerFactor;
        }
    }

    private IEnumerator StopHandbraking(float seconds)
    {
        float diff = mInitialDragMultiplierX - DragMultiplier.x;
        mHandbrakeTimer = 1f;

        // Sideways drag rises back in a straight line over the given time and then snaps to its
        // initial value; pressing the handbrake again ends the loop and leaves the handbrake's drag.
        while (DragMultiplier.x < mInitialDragMultiplierX && !DriveInfo.TrackValues.HandbrakeEnabled)
        {
            // Adds diff × dt / seconds per frame, so the full gap closes after about `seconds`.
            DragMultiplier.x += diff * (Time.deltaTime / seconds);
            mHandbrakeTimer -= Time.deltaTime / seconds;
            yield return 0;
        }
        if (!DriveInfo.TrackValues.HandbrakeEnabled)
            DragMultiplier.x = mInitialDragMultiplierX;
        mHandbrakeTimer = 0f;
    }

    void OnDrawGizmos()
    {
        // Editor-only markers for the car and camera targets, drawn once DriveInfo is assigned.
        if (!object.ReferenceEquals(DriveInfo, null))
        {
            Gizmos.color = new Color(0.28235295f, 0.4627451f, 1f, 1f);
            Gizmos.DrawSphere(DriveInfo.TrackValues.CarTarget, 1f);
            Gizmos.color = new Color(0.4f, 0.8039216f, 0f, 1f);
            Gizmos.DrawSphere(DriveInfo.TrackValues.CameraTarget, 1f);
        }
    }

    void onCardPlayed(CardController.CardEvent _type)
    {
        // Only the WrongShape card affects the car; other card events are ignored.
        switch (_type)
        {
            case CardController.CardEvent.WrongShape:
                TriggerWeirdCardBehaviour();
                break;
        }
    }

    void HandleCheckpointCleared(object _sender, EventArgs _e)
    {
        // Trails are turned on or off on every cleared checkpoint. Clear removes particles already
        // emitted so a stopped trail disappears at once.
        if (CheckpointController.Instance.ShowTrail)
        {
            // play particle systems
            foreach (ParticleSystem particleSystem in mTrailParticles)
            {
                if (!particleSystem.isPlaying)
                {
                    particleSystem.Play();
                }
            }

            // turn on trail renderers
            foreach (TrailRenderer trailRenderer in mTrailRenderers)
            {
                if (!trailRenderer.enabled)
                {
                    trailRenderer.enabled = true;
                }
            }
        }
        else
        {
            // stop particle systems
            foreach (ParticleSystem particleSystem in mTrailParticles)
            {
                if (particleSystem.isPlaying)
                {
                    particleSystem.Stop();
                    particleSystem.Clear();
                }
            }
            
            // turn off trail renderers
            foreach (TrailRenderer trailRenderer in mTrailRenderers)
            {
                if (trailRenderer.enabled)
                {
                    trailRenderer.enabled = false;
                }
            }
        }
    }

    void HandleRaceStarted(object _sender, EventArgs _e)
    {
        // The race start releases the 1000 brake torque set in SetupWheelColliders and starts the
        // wheel dust.
        mFrontWheelsDust.Play();
        mRearWheelsDust.Play();
        foreach (Wheel wheel in mWheels)
        {
            wheel.collider.brakeTorque = 0f;
        }
    }
}
