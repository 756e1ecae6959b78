/*
 * Marks a point on the AI track spline and grades where along the track a card was played relative
 * to it. Init projects three windows of decreasing size, good, very good and perfect, onto
 * normalized spline positions. CheckRange tests a position against these windows from widest to
 * narrowest. Update watches the car's progress and registers a segment time once when the car
 * passes the checkpoint, until Init resets it.
 */
using UnityEngine;

public class Checkpoint : MonoBehaviour
{
	public enum TurnSequence{ None, L, LR, LRL, R, RL, RLR }
	public enum PositionTiming{ Outside, Good, VeryGood, Perfect }

	public TerrainType mTerrain;
	public CardShape mShape;
	public TurnSequence m_TurnSequence;
	public int m_TurnLevel;

	/// <summary>
	/// CheckpointController assigns this before calling Init: it is the nearest normalized spline
	/// position to this transform.
	/// </summary>
	[HideInInspector]
	public float mNormalizedPosition;
	
	private AITrack mTrack;

	private float mStartPosPerfect;
	private float mStartPosVeryGood;
	private float mStartPosGood;
	
	private float mEndPosPerfect;
	private float mEndPosVeryGood;
	private float mEndPosGood;

	private bool mHasBeenCleared; 

	/// <summary>
	/// These are world-unit distances along transform.up on each side of the checkpoint; CheckRange
	/// only reaches an inner tier when the windows nest, good outside very good outside perfect.
	/// </summary>
	public float mRangeGood 		= 10;
	public float mRangeVeryGood 	= 5;
	public float mRangePerfect 		= 2;

	public int Index { get; private set; }

	public void Awake()
	{
		mTrack = GameObject.Find("AITrack").GetComponent<AITrack>();
	}
	
	public void Init(int _index)
	{
		// Covers calls that arrive before this component's Awake has run.
		if(mTrack == null)
			mTrack = GameObject.Find("AITrack").GetComponent<AITrack>();	

		GetStartEndPos(out mStartPosPerfect, out mEndPosPerfect, mRangePerfect);
		GetStartEndPos(out mStartPosVeryGood, out mEndPosVeryGood, mRangeVeryGood);
		GetStartEndPos(out mStartPosGood, out mEndPosGood, mRangeGood);

		mHasBeenCleared = false;
		Index = _index;
	}
	
	/// <summary>
	/// Projects the points _range units behind and ahead of the checkpoint along its up axis onto
	/// the spline, giving a normalized start and end with start never above end.
	/// </summary>
	private void GetStartEndPos(out float _start, out float _end, float _range)
	{
		_start = mTrack.GetNearestSplineNormPosition(transform.position - transform.up * _range);
		_end = mTrack.GetNearestSplineNormPosition(transform.position + transform.up * _range);
	
		// Swap if position is looped.
		if (_start > _end)
		{	
			float temp = _start;
			_start = _end;
			_end = temp;
		}
	}

	/// <summary>
	/// Calls RegisterSegmentTime only on the first frame the car's progress reaches
	/// mNormalizedPosition; mHasBeenCleared blocks repeats until Init runs again.
	/// </summary>
	public void Update()
	{
		if (!mHasBeenCleared && World.Inst.CarDriveInfo.TrackValues.CurrentCarProgress >= mNormalizedPosition)
		{
			mHasBeenCleared = true;

			GameSessionManager.Instance.RegisterSegmentTime();
		}
	}
	
	/// <summary>
	/// Every test is a strict open interval, and an inner tier is checked only inside the outer
	/// one. Example with good 0.40–0.50, very good 0.43–0.47 and perfect 0.44–0.46: 0.45 gives
	/// Perfect, 0.42 gives Good, and 0.50 gives Outside.
	/// </summary>
	public PositionTiming CheckRange(float _normPos)
	{
		if (mStartPosGood < _normPos && _normPos < mEndPosGood)
		{	
			if (mStartPosVeryGood < _normPos && _normPos < mEndPosVeryGood)
			{
				if (mStartPosPerfect < _normPos && _normPos < mEndPosPerfect)
				{
					return PositionTiming.Perfect;
				}
				
				return PositionTiming.VeryGood;
			}		
				
			return PositionTiming.Good;
		}
	
		return PositionTiming.Outside;
	}
	
	/// <summary>
	///	Returns distance from the checkpoint's calculated position to the given position. 
	///	Negative if the checkpoint is behind the given position, positive if in front of it.
	/// </summary>
	public float DistanceFrom(float _normPos)
	{
		// Example: a checkpoint at 0.30 seen from 0.25 gives 0.05.
		return mNormalizedPosition - _normPos;
	}
	
	public string ToString()
	{
		return "Checkpoint: " + gameObject.name + System.Environment.NewLine +
				"SPGood: " + mStartPosGood + " | EPGood: " + mEndPosGood + System.Environment.NewLine + 
				"SPVeryGood: " + mStartPosVeryGood + " | EPVeryGood: " + mEndPosVeryGood + System.Environment.NewLine + 
				"SPPerfect: " + mStartPosPerfect + " | EPPerfect: " + mEndPosPerfect + System.Environment.NewLine;
	}
	
	void OnDrawGizmos()
	{
		// An end position of 0 means Init has not computed the windows, so nothing is drawn.
		if (mEndPosGood == 0)
		{
			return;
		}
		
		if (mNormalizedPosition > 0)
		{
			float cubeRadius = 0.5f;
			
			Gizmos.color = Color.magenta;
			Gizmos.DrawSphere(mTrack.GetPosition(mNormalizedPosition, mTrack.GetPreviousRacePointIndex(mNormalizedPosition)), cubeRadius);
			
			Gizmos.color = Color.green;
			Gizmos.DrawCube(mTrack.GetPosition(mStartPosPerfect, mTrack.GetPreviousRacePointIndex(mStartPosPerfect)), new Vector3(cubeRadius, cubeRadius, cubeRadius));
			Gizmos.DrawCube(mTrack.GetPosition(mEndPosPerfect, mTrack.GetPreviousRacePointIndex(mEndPosPerfect)), new Vector3(cubeRadius, cubeRadius, cubeRadius));
			
			Gizmos.color = Color.yellow;
			Gizmos.DrawCube(mTrack.GetPosition(mStartPosVeryGood, mTrack.GetPreviousRacePointIndex(mStartPosVeryGood)), new Vector3(cubeRadius, cubeRadius, cubeRadius));
			Gizmos.DrawCube(mTrack.GetPosition(mEndPosVeryGood, mTrack.GetPreviousRacePointIndex(mEndPosVeryGood)), new Vector3(cubeRadius, cubeRadius, cubeRadius));
			
			Gizmos.color = Color.red;
			Gizmos.DrawCube(mTrack.GetPosition(mStartPosGood, mTrack.GetPreviousRacePointIndex(mStartPosGood)), new Vector3(cubeRadius, cubeRadius, cubeRadius));
			Gizmos.DrawCube(mTrack.GetPosition(mEndPosGood, mTrack.GetPreviousRacePointIndex(mEndPosGood)), new Vector3(cubeRadius, cubeRadius, cubeRadius));
		}
	}
}
