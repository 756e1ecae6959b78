/*
 * Drives a row of ten energy block sprites, found as children named 1 to 10 under the parent.
 * NotifyEnergyChange paints the blocks below the current energy as filled and the rest as empty.
 * MarkEnergy paints the topmost blocks of the current energy as used.
 */
using UnityEngine;

public class EnergyHandler 
{
	private const string ENERGY_OBJECT_NAME = "Speedometer/SpeedLabel";
	private const string ENERGY_EMPTY = "energyblock_gray";
	private const string ENERGY_FILL = "energyblock_blue";
	private const string ENERGY_USED = "energyblock_yellow";
	private const int ENERGY_MAX = 10;
	
	private UISprite[] mEnergySprites;

	public EnergyHandler(GameObject _parent)
	{
		mEnergySprites = new UISprite[ENERGY_MAX];
		
		for (int i = 0; i < ENERGY_MAX; i++) {
			mEnergySprites[i] = _parent.transform.Find((i + 1).ToString()).GetComponent<UISprite>();
			mEnergySprites[i].spriteName = ENERGY_USED;
		}
	}

	public void MarkEnergy(int _quantity)
	{
		if (_quantity < 1) {
			NotifyEnergyChange();
			return;
		}

		// Example: CurrentEnergy 7 and _quantity 3 give lastMarked 4, so indices 6, 5 and 4 turn
		// yellow. A quantity larger than the current energy is clamped at index 0.
		int lastMarked = GameSessionManager.SessionData.CurrentEnergy - _quantity;
		
		if (lastMarked < 0) {
			lastMarked = 0;
		}
		
		// Inverse Cycle.
		for (int i = GameSessionManager.SessionData.CurrentEnergy - 1; i >= lastMarked; i--) {
			mEnergySprites[i].spriteName = ENERGY_USED;
		}
	}
	
	/// <summary>
	/// Assumes CurrentEnergy is between 0 and ENERGY_MAX; the first loop indexes the array directly
	/// with it.
	/// </summary>
	public void NotifyEnergyChange()
	{
		int i = 0;
		for (int count = GameSessionManager.SessionData.CurrentEnergy; i < count; i++) {
			mEnergySprites[i].spriteName = ENERGY_FILL;
		}
		
		for (; i < ENERGY_MAX; i++) {
			mEnergySprites[i].spriteName = ENERGY_EMPTY;
		}
	}		
}
