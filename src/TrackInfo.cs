/*
 * Describes a track: its checkpoints, the count of each turn kind, the terrains present and the
 * start and end poses, and decides whether a card can be played on it. A card that is not special
 * is always accepted. A special card needs at least one turn of its shape on the track, checked
 * first, and at least one terrain it supports.
 */
using System.Collections.Generic;
using UnityEngine;

public class TrackInfo {
	/// <summary>
	/// VALID is an alias with the same value as Ok.
	/// </summary>
	public enum CardSelectionType { Ok, WrongSurface, WrongShape, VALID = Ok };

	public CheckpointInfo[] Checkpoints { get; private set; }
	public int FTurns { get; private set; }
	public int STurns { get; private set; }
	public int HTurns { get; private set; }
	public int WTurns { get; private set; }
	public int UTurns { get; private set; }
	public Vector3 StartPosition { get; private set; }
	public float StartRotation { get; private set; }
	public Vector3 EndPosition { get; private set; }
	public float EndRotation { get; private set; }

	public List<TerrainType> TerrainsFound;

	public TrackInfo(
				CheckpointInfo[] _checkpoints,
				int _f, int _s, int _h, int _w, int _u,
				TerrainType[] _terrains,
				Vector3 _start, float _startRot,
				Vector3 _end, float _endRot) {
		Checkpoints = _checkpoints;
		FTurns = _f; STurns = _s; HTurns = _h; WTurns = _w; UTurns = _u;
		// The terrains are copied into a new list, so later changes to the passed array do not
		// affect it.
		TerrainsFound = new List<TerrainType>(_terrains);
		StartPosition = _start; EndPosition = _end;
		StartRotation = _startRot; EndRotation = _endRot;
	}

	public CardSelectionType CheckCardWithTrack(int _cardID) {
		var cardData = Data.CardsDatabase.Get(_cardID);
		if(!cardData.IsSpecialCard) {
			return CardSelectionType.Ok;
		}

		var numTurnsRequired = 0;
		switch(cardData.Shape) {
			case CardShape.NarrowCurve:
				numTurnsRequired = HTurns;
				break;
			case CardShape.SShapedCurve:
				numTurnsRequired = STurns;
				break;
			case CardShape.SpecialStraight:
				numTurnsRequired = FTurns;
				break;
			case CardShape.UShapedCurve:
				numTurnsRequired = UTurns;
				break;
			case CardShape.WideCurve:
				numTurnsRequired = WTurns;
				break;
			default:
				// Shapes without a counted turn kind count as one turn, so they always pass the
				// shape check.
				numTurnsRequired = 1;
				break;
		}
		// A zero count means the track has no turn of the card's shape.
		if(numTurnsRequired <= 0)
			return CardSelectionType.WrongShape;

		foreach(var tt in TerrainsFound) {
			if(cardData.HasTerrain(tt)) {
				return CardSelectionType.Ok;
			}
		}
		
		return CardSelectionType.WrongSurface;
	}
}
