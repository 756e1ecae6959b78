/*
 * Repeats the sprite's inner rectangle across the widget instead of stretching it, and reports a
 * zero border so nothing is sliced. OnFill lays tiles in local space from 0 to 1 across and 0 to
 * -1 down, cropping the last column and row. MakePixelPerfect rounds position and scale to whole
 * units and sets z scale to 1.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Sprite (Tiled)")]
public class UITiledSprite : UISlicedSprite
{
	public override Vector4 border { get { return Vector4.zero; } }

	public override void MakePixelPerfect ()
	{
		Vector3 pos = cachedTransform.localPosition;
		pos.x = Mathf.RoundToInt(pos.x);
		pos.y = Mathf.RoundToInt(pos.y);
		pos.z = Mathf.RoundToInt(pos.z);
		cachedTransform.localPosition = pos;

		Vector3 scale = cachedTransform.localScale;
		scale.x = Mathf.RoundToInt(scale.x);
		scale.y = Mathf.RoundToInt(scale.y);
		scale.z = 1f;
		cachedTransform.localScale = scale;
	}

	public override void OnFill (BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
	{
		Texture tex = material.mainTexture;
		if (tex == null) return;

		Rect rect = mInner;

		if (atlas.coordinates == UIAtlas.Coordinates.TexCoords)
			rect = NGUIMath.ConvertToPixels(rect, tex.width, tex.height, true);

		Vector2 scale = cachedTransform.localScale;
		float pixelSize = atlas.pixelSize;
		// Tile size as a fraction of the widget: a 32-pixel tile with pixelSize 1 and scale.x 100
		// gives x 0.32, so four columns, the last spanning 0.96 to 1.
		float x = Mathf.Abs(rect.width / scale.x)	* pixelSize;
		float y = Mathf.Abs(rect.height / scale.y)	* pixelSize;

		// The floor keeps a tiny or zero-size rect from producing a huge number of quads.
		if (x < 0.01f) x = 0.01f;
		if (y < 0.01f) y = 0.01f;

		Vector2 min = new Vector2(rect.xMin / tex.width, rect.yMin / tex.height);
		Vector2 max = new Vector2(rect.xMax / tex.width, rect.yMax / tex.height);
		Vector2 tc = max;

		for (float v = 0f; v < 1f; )
		{
			// Reset because the previous row's last column cropped tc.x.
			tc.x = max.x;
			float v2 = v + y;
			float v1 = v;
			
			if (v2 > 1f)
			{
				// With v 0.96 and y 0.32, only 0.04/0.32 = 12.5% of the tile fits, so tc.y moves
				// 12.5% of the way from min.y to max.y.
				tc.y = min.y + (max.y - min.y) * (1f - v) / (v2 - v);
				v2 = 1f;
			}

			for (float u = 0f; u < 1f; )
			{
				float u2 = u + x;
				float u1 = u;
				
				if (u2 > 1f)
				{
					tc.x = min.x + (max.x - min.x) * (1f - u) / (u2 - u);
					u2 = 1f;
				}

				// Add the vertices: they are simple, non-transformable.
				verts.Add(new Vector3(u2, -v1, 0f));
				verts.Add(new Vector3(u2, -v2, 0f));
				verts.Add(new Vector3(u1, -v2, 0f));
				verts.Add(new Vector3(u1, -v1, 0f));

				// No sharing of vertices... it's a kind of a special case.
				uvs.Add(new Vector2(tc.x, 1f - min.y));
				uvs.Add(new Vector2(tc.x, 1f - tc.y));
				uvs.Add(new Vector2(min.x, 1f - tc.y));
				uvs.Add(new Vector2(min.x, 1f - min.y));

				// No sharing of color, either
				cols.Add(color);
				cols.Add(color);
				cols.Add(color);
				cols.Add(color);
				u += x;
			}
			v += y;
		}
	}
}
