using System;

/// <summary>
/// Which tutorial parts the player has seen; saved inside GameProgressData.
/// </summary>
[Serializable]
public class TutorialProgress
{
	public bool IngameTutorialFinished;
	public bool MenuTutorialFinished;
	public bool RallySelectionAfter3rdRallyShown;
	public bool RallyOverviewSwedenSelectedShown;
	public bool RallyOverviewSecondCardSlotShown;
}
