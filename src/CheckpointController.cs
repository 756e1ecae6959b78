/*
 * Keeps a static reference to the most recently awakened instance and a static CheckpointCleared
 * event for listeners. Start projects every child Checkpoint onto the AI track and initializes it
 * with a 1-based index in hierarchy order. RegisterCheckpointCleared records whether a trail
 * should show and then raises the event.
 */
using UnityEngine;
using System;

[ExecuteInEditMode]
public class CheckpointController : MonoBehaviour
{		
	private static CheckpointController mInstance;

	public static event EventHandler<EventArgs> CheckpointCleared;
	public static CheckpointController Instance{ get { return mInstance; } }

	private bool mShowTrail;
	public bool ShowTrail { get { return mShowTrail; } }

	public Checkpoint Activated { get; private set; }

	public void NotifyCheckpointCleared()
	{
		if(CheckpointCleared != null)
			CheckpointCleared(this, EventArgs.Empty);
	}

	private void Awake()
	{
		mInstance = this;
	}

	void Start ()
	{
		CalculateSplinePoints();
	}

	public void RegisterCheckpointCleared(bool _trail)
	{
		mShowTrail = _trail;
		NotifyCheckpointCleared();
	}

	public Checkpoint[] GetCheckpointsArray()
	{
		return gameObject.GetComponentsInChildren<Checkpoint>();
	}

	public void CalculateSplinePoints()
	{		
		AITrack aiTrack = GameObject.Find("AITrack").GetComponent<AITrack>();
		
		Checkpoint[] checkpoints = gameObject.GetComponentsInChildren<Checkpoint>();
		for(int i = 0; i < checkpoints.Length; i++)
		{			
			checkpoints[i].mNormalizedPosition = aiTrack.GetNearestSplineNormPosition(checkpoints[i].transform.position);
			
			// Indices start at 1, so the first child in hierarchy order gets Index 1.
			checkpoints[i].Init(i + 1);
		} 
	}

	public void Update ()
	{	
	}

	/// <summary>
	/// The event is static and keeps its subscribers after this object is gone, so every subscriber
	/// is removed here.
	/// </summary>
	public void OnDestroy()
	{			
		EventHandler<EventArgs> handler = CheckpointCleared;
		if (ReferenceEquals(handler, null))
			return;
		
		Delegate[] delegates = handler.GetInvocationList();
		for (int i = 0; i < delegates.Length; ++i)
			CheckpointCleared -= (EventHandler<EventArgs>)delegates[i];
	}
}
