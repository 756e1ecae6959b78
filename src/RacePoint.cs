/*
 * Marks one point of an AI racing track and keeps the parent AITrack in step with it. It caches
 * its transform's position, rotation and a tangent built from local z scale. Whenever any of these
 * differ from the transform in Awake, Start or Update (also run in edit mode), it asks the track
 * to rebuild through UpdateAITrack(false). CalculateDistances measures the Bezier segment to the
 * next point in short chords. The gizmo callbacks draw the track, and OnDestroy tells the track to
 * drop this point's index.
 */
using UnityEngine;

[ExecuteInEditMode]
public class RacePoint : MonoBehaviour {
	private const float DESELECTED_ALPHA = 0.3f;

	private Vector3 mPosition;
	private Vector3 mTangent;
	/// <summary>
	/// UpdateRotation turns the tangent by the change from this stored rotation. Until
	/// UpdateTangent first runs, the tangent is zero and stays zero.
	/// </summary>
	private Quaternion mRotation = Quaternion.Euler(0, 0, 0);
	/// <summary>
	/// Starting at zero means any nonzero scale triggers UpdateTangent on the first StartCheck or
	/// Update.
	/// </summary>
	private Vector3 mScale = Vector3.zero;
	
	private AITrack mTrack;
	private bool mUpdateTrack;
	
	/// <summary>
	/// Twelve sampled chords plus the closing chord give Distances 13 entries.
	/// </summary>
	private int NUM_DISTANCES_PER_POINT = 12;
	
	public float targetSpeed = 1.0f;
	public float acceleration = 1.0f;
	public float handbrakePercent;
	public float grip = 1.0f;
	public float steer = 1.0f;
	public float normalizedTrackPosition;
	
	[HideInInspector]
	public int subPointIndex;
	public int mRacePointIndex;
	public Vector3 Tangent
	{
		get{return mTangent;}
	}
	public Vector3 Position
	{
		get{return mPosition;}
	}
	public float[] Distances { get; private set; }
	public float TotalDistance { get; private set; }

	void Awake()
	{
		// Awake expects a parent carrying an AITrack, which every later track call relies on.
		mTrack = transform.parent.GetComponent<AITrack>();
		Init();
	}

	private void Start()
	{
		StartCheck();
	}

	/// <summary>
	/// Init skips the scale check, so the tangent is only built later, by StartCheck in Start or by
	/// Update.
	/// </summary>
	private void Init()
	{
		if(Position != transform.position)
		{
			UpdatePosition();
			mUpdateTrack = true;
		}
		
		if(mRotation != transform.localRotation)
		{
			UpdateRotation();
			mUpdateTrack = true;
		}
		
		if(mUpdateTrack)
		{
			mTrack.UpdateAITrack(false);
			mUpdateTrack = false;
		}
	}

	public void StartCheck()
	{
		if(Position != transform.position)
		{
			UpdatePosition();
			mUpdateTrack = true;
		}
		
		// Scale is checked before rotation because UpdateTangent builds the tangent from the current
		// rotation and records it, so UpdateRotation finds no delta left to turn it by.
		if(mScale != transform.localScale)
		{
			UpdateTangent();
			mUpdateTrack = true;
		}
		
		if(mRotation != transform.localRotation)
		{
			UpdateRotation();
			mUpdateTrack = true;
		}
		
		if(mUpdateTrack)
		{
			mTrack.UpdateAITrack(false);
			mUpdateTrack = false;
		}
	}

	/// <summary>
	/// Refreshes the cached position and rotation without asking the track to rebuild.
	/// </summary>
	public void InitializeRacePointFields()
	{
		if(Position != transform.position)
		{
			UpdatePosition();
		}
		
		if(mRotation != transform.localRotation)
		{
			UpdateRotation();
		}
	}

	/// <summary>
	/// Steps linearly toward the next point's value in 13 parts. For example, with 0.2 and 0.3,
	/// subindex 1 gives about 0.2077 and subindex 13 gives 0.3. It needs a following point.
	/// </summary>
	public float GetDistanceNormalized(int _subindex)
	{
		return normalizedTrackPosition + (_subindex) * (mTrack.m_racePoints[mRacePointIndex +1].normalizedTrackPosition - normalizedTrackPosition) / (NUM_DISTANCES_PER_POINT+1);
	}

	public void CalculateDistances()
	{
		// The last point has no following segment, so Distances keeps its previous value, which is
		// null if it was never computed.
		if(object.ReferenceEquals(null, mTrack) || mRacePointIndex >= mTrack.m_racePoints.Length-1)
		{
			return;
		}

		float total = 0;
		Distances = new float[NUM_DISTANCES_PER_POINT+1];
		float increment = 1.0f / (NUM_DISTANCES_PER_POINT+1);
		// The loop samples t = 1/13 through 12/13, and the closing chord reaches t = 1.
		float current = increment;
		Vector3 old = transform.position;
		for(int i = 0; i < NUM_DISTANCES_PER_POINT; i++)
		{
			// The curve leaves this point toward Position minus Tangent and enters the next point
			// from its Position plus Tangent.
			Vector3 next = SplineHelper.SampleCubicBezier(mTrack.m_racePoints[mRacePointIndex].Position, mTrack.m_racePoints[mRacePointIndex].Position - mTrack.m_racePoints[mRacePointIndex].Tangent, 
			                                              mTrack.m_racePoints[mRacePointIndex+1].Position + mTrack.m_racePoints[mRacePointIndex+1].Tangent, mTrack.m_racePoints[mRacePointIndex+1].Position, current);
			Distances[i] = Vector3.Distance(old, next);
			total += Distances[i];
			old = next;
			current += increment;
		}
		// gotta do the last one manually because the sampling can falter a bit here
		Distances[NUM_DISTANCES_PER_POINT] = Vector3.Distance(old, mTrack.m_racePoints[mRacePointIndex+1].transform.position);
		total += Distances[NUM_DISTANCES_PER_POINT];

		TotalDistance = total;
	}

	public void Update () {
		if(Position != transform.position)
		{
			UpdatePosition();
			mUpdateTrack = true;
		}
		
		if(mScale != transform.localScale)
		{
			UpdateTangent();
			mUpdateTrack = true;
		}
		
		if(mRotation != transform.localRotation)
		{
			UpdateRotation();
			mUpdateTrack = true;
		}
		
		if(mUpdateTrack)
		{
			mTrack.UpdateAITrack(false);
			mUpdateTrack = false;
		}
	}
	
	private void UpdatePosition()
	{
		mPosition = transform.position;
	}
	
	private void UpdateTangent()
	{
		// The tangent's length is the local z scale, and it points along local forward once
		// rotated.
		mTangent = new Vector3(0f, 0f, transform.localScale.z);
		mTangent = transform.localRotation * mTangent;
		mScale = transform.localScale;
		// Recording the rotation here leaves UpdateRotation no delta, so the fresh tangent is not
		// turned twice.
		mRotation = transform.localRotation;
	}

	private void UpdateRotation()
	{
		// Rotates the existing tangent by the change since the last recorded rotation, keeping its
		// length.
		mTangent = transform.localRotation * Quaternion.Inverse(mRotation) * mTangent;
		mRotation = transform.localRotation;
	}
	
	private static readonly Color SPLINE_LINE_COLOR = new Color(1.000f, 1.000f, 0.000f, 1.000f);
	private static readonly Color SPLINE_LINE_COLOR_NORMAL = new Color(1.000f, 0.49803922f, 0.000f, 1.000f);
	private static readonly Color GIZMOS_COLOR = new Color(1.000f, 0.84313726f, 0.000f, 1.000f);
	private static readonly Color GIZMOS_COLOR_NORMAL = new  Color(0.93333334f, 0.000f, 0.000f, 1.000f);
	private static readonly Color END_POINT_COLOR = new Color(1.000f, 0.000f, 1.000f, 1.000f);
	private static readonly Color TANGENTS_COLOR = new Color(0.000f, 1.000f, 0.000f, 1.000f);
	
	public void OnDrawGizmosSelected()
	{
		if(mTrack != null)
		{
			// A track named exactly "AITrack" uses the yellow palette, and any other name uses
			// orange and red.
			bool isAITrack = string.Compare(mTrack.name, "AITrack") == 0;
			
			// spline line
			Gizmos.color = isAITrack ? SPLINE_LINE_COLOR : SPLINE_LINE_COLOR_NORMAL;
			for(int i = 0; i < mTrack.IdealSplinePoints.Length - 1; i++)
			{
				Gizmos.DrawLine(mTrack.IdealSplinePoints[i], mTrack.IdealSplinePoints[i+1]);
			}
			
			
			// gizmos
			Gizmos.color = TANGENTS_COLOR;
			Gizmos.DrawLine(Position + Tangent, Position - Tangent);

			Gizmos.color = isAITrack ? GIZMOS_COLOR : GIZMOS_COLOR_NORMAL;
			for(int i = 0; i < mTrack.m_racePoints.Length; i++)
			{
				// The end point is skipped here and drawn afterwards in magenta.
				if(i != mTrack.m_endPoint)
					Gizmos.DrawSphere(mTrack.m_racePoints[i].Position, 1f);
			}
			Gizmos.color = END_POINT_COLOR;
			Gizmos.DrawSphere(mTrack.m_racePoints[mTrack.m_endPoint].Position, 1f);
		}
	}
	
	public void OnDrawGizmos()
	{
		// gizmos
		if(mTrack != null)
		{
			Color usedColor = string.Compare(mTrack.name, "AITrack") == 0 ? GIZMOS_COLOR : GIZMOS_COLOR_NORMAL;
			// Unselected points are drawn at 0.3 alpha: magenta for the end point, the track
			// palette otherwise.
			Gizmos.color = (mTrack != null && mRacePointIndex == mTrack.m_endPoint) ? SetAlphaColor(END_POINT_COLOR, DESELECTED_ALPHA) : SetAlphaColor(usedColor, DESELECTED_ALPHA);
			Gizmos.DrawSphere(Position, 1f);
		}
	}

	Color SetAlphaColor(Color _color, float _alpha)
	{
		return new Color(_color.r, _color.g, _color.b, _alpha);
	}
	
	void OnDestroy()
	{
		// Hands this point's index to the track so the track can remove it.
		mTrack.DestroyRacePoint(mRacePointIndex);
	}
}
