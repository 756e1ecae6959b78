/*
 * Holds one achievement's type, points and the two platform IDs set by the constructor; its
 * database id is the numeric value of its AchievementType.
 */
using UnityEngine;

public class AchievementData : DataBaseEntry
{
	public AchievementType Type { get; private set; }
	public string Name { get; private set; }
	public string Description { get; private set; }
	public string GreeID { get; private set; }
	public string GameCenterID { get; private set; }
	public int AchievementPoints { get; private set; }

	public AchievementData(AchievementType _type, int _achievementPoints, string _gameCenterID, string _greeID)
	{
		Type = _type;
		AchievementPoints = _achievementPoints;
		GameCenterID = _gameCenterID;
		GreeID = _greeID;
	}
	
	public override int GetId
	{
	    // Casting the enum gives each AchievementType exactly one id, so two entries with the same
	    // type share an id.
	    get { return (int) Type; }
	}
	
    public override string ToString()
    {
		return string.Format("[AchievementData: Name={0}, Id={1}]", Name, GetId);
    }
}
