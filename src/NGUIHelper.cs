using UnityEngine;

/// <summary>
/// Helpers for the game's NGUI widgets.
/// </summary>
public static class NGUIHelper
{
	/// <summary>
	/// The printed size of a label's text in local units.
	/// </summary>
	public static Vector2 GetTextsize(UILabel _label)
	{
		Vector3 scale = _label.cachedTransform.localScale;
		return new Vector2(_label.relativeSize.x * scale.x, _label.relativeSize.y * scale.y);
	}

	/// <summary>
	/// The nearest UIExtAnchor above the given transform, or null.
	/// </summary>
	public static UIExtAnchor GetParentUIExtAnchor(Transform _transform)
	{
		for (Transform parent = _transform.parent; parent != null; parent = parent.parent)
		{
			UIExtAnchor anchor = parent.GetComponent<UIExtAnchor>();
			if (anchor != null)
			{
				return anchor;
			}
		}
		return null;
	}
}
