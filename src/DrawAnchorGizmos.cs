/*
 * Holds settings for anchor gizmos in the editor: three on/off toggles, colors for screen anchors,
 * relative anchors and object offsets, and the transform cached in Awake.
 */
using UnityEngine;

/// <summary>
/// This component helps visualize NGUI anchors when using the editor.
/// </summary>

[ExecuteInEditMode]
public class DrawAnchorGizmos : MonoBehaviour
{
	/// <summary>
	/// Each category has a dim half-alpha color and an opaque full-intensity color for the selected
	/// state.
	/// </summary>
	static readonly Color COLOR_SCREEN_ANCHOR = new Color(0.75f, 0f, 0f, 0.5f);
	static readonly Color COLOR_SCREEN_ANCHOR_SELECTED = new Color(1f, 0f, 0f, 1f);
	
	static readonly Color COLOR_REL_ANCHOR = new Color(0f, 0.75f, 0f, 0.5f);
	static readonly Color COLOR_REL_ANCHOR_SELECTED = new Color(0f, 1f, 0f, 1f);
	
	static readonly Color COLOR_GO_OFFSET = new Color(0f, 0f, 0.75f, 0.5f);
	static readonly Color COLOR_GO_OFFSET_SELECTED = new Color(0f, 0f, 1f, 1f);
	
	Transform mTrans;
	
	public bool relAnchorGizmos = true;
	public bool screenAnchorGizmos = true;
	public bool gameObjectOffsets = true;
	
	void Awake()
	{
		mTrans = transform;
	}
}
