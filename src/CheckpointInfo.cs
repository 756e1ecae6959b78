/*
 * Fixed record of one checkpoint, holding its index, position, card shape and terrain type, set
 * only by the constructor.
 */
using UnityEngine;

public class CheckpointInfo {
	public int Index { get; private set; }
	public Vector3 Position { get; private set; }
	public CardShape Shape { get; private set; }
	public TerrainType TerrainType { get; private set; }

	public CheckpointInfo(int _index, Vector3 _pos, CardShape _shape, TerrainType _type) {
		Index = _index;
		Position = _pos;
		Shape = _shape;
		TerrainType = _type;
	}
}
