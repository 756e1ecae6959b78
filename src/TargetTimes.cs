/*
 * Shows a track's three medal target times and marks each one as reached or not. SetTimes reads
 * the bronze, silver and gold thresholds from a dictionary keyed by MedalType and writes them into
 * the time fields. It then runs the public AdjustMedal for each medal against the player's best
 * time. That overload sets the achieved flag and passes the matching label, time field and
 * checkmark to the private overload, which recolours them and swaps the checkmark sprite. The
 * constructor needs every named child under the given root, and the alpha setter fades all ten
 * widgets together.
 */
using UnityEngine;
using System.Collections.Generic;

public class TargetTimes
{
    private UISprite mSpriteCheckmarkBronze;
    private UISprite mSpriteCheckmarkSilver;
    private UISprite mSpriteCheckmarkGold;
    private UILocaLabel mLabelBronzeText;
    private UILocaLabel mLabelSilverText;
    private UILocaLabel mLabelGoldText;
    private UILabel mFieldGoldTime;
    private UILabel mFieldBronzeTime;
    private UILabel mFieldSilverTime;
    private UILocaLabel mLabelTargetTimes;
    /// <summary>
    /// Colour for a reached medal's label, time and checkmark; mDefaultColor is used for every
    /// medal not reached.
    /// </summary>
    private Color mAchievedColor;
    private Color mDefaultColor;

    /// <summary>
    /// Thresholds as given to SetTimes; they stay 0 until SetTimes runs.
    /// </summary>
    private float mBronzeTime;
    private float mSilverTime;
    private float mGoldTime;

    public TargetTimes(Transform _root, Color _default, Color _achieved)
    {
        mDefaultColor = _default;
        mAchievedColor = _achieved;

        // Each child is looked up by exact name directly under _root. If a child is absent,
        // FindChild returns null and the GetComponent call throws.
        mSpriteCheckmarkBronze = _root.FindChild("CheckmarkBronze").GetComponent<UISprite>();
        mSpriteCheckmarkSilver = _root.FindChild("CheckmarkSilver").GetComponent<UISprite>();
        mSpriteCheckmarkGold = _root.FindChild("CheckmarkGold").GetComponent<UISprite>();
        mLabelTargetTimes = _root.FindChild("LabelTargetTimes").GetComponent<UILocaLabel>();
        mFieldBronzeTime = _root.FindChild("FieldBronzeTime").GetComponent<UILabel>();
        mFieldSilverTime = _root.FindChild("FieldSilverTime").GetComponent<UILabel>();
        mFieldGoldTime = _root.FindChild("FieldGoldTime").GetComponent<UILabel>();
        mLabelBronzeText = _root.FindChild("LabelBronze").GetComponent<UILocaLabel>();
        mLabelSilverText = _root.FindChild("LabelSilver").GetComponent<UILocaLabel>();
        mLabelGoldText = _root.FindChild("LabelGold").GetComponent<UILocaLabel>();
    }

    public float BronzeTime
    {
        get { return mBronzeTime; }
    }

    public float SilverTime
    {
        get { return mSilverTime; }
    }

    public float GoldTime
    {
        get { return mGoldTime; }
    }

    public bool BronzeAchieved { get; private set; }
    public bool SilverAchieved { get; private set; }
    public bool GoldAchieved { get; private set; }

    public float alpha
    {
        get
        {
            // Reads back only the heading label's alpha, which matches the other widgets after any
            // set.
            return this.mLabelTargetTimes.alpha;
        }

        set
        {
            mSpriteCheckmarkBronze.alpha = value;
            mSpriteCheckmarkSilver.alpha = value;
            mSpriteCheckmarkGold.alpha = value;
            mLabelTargetTimes.alpha = value;
            mFieldBronzeTime.alpha = value;
            mFieldSilverTime.alpha = value;
            mFieldGoldTime.alpha = value;
            mLabelBronzeText.alpha = value;
            mLabelSilverText.alpha = value;
            mLabelGoldText.alpha = value;
        }
    }

    public void SetTimes(Dictionary<MedalType, float> _times, float _bestTime)
    {
        // Indexing throws if any of the three medal keys is absent from the dictionary.
        mBronzeTime = _times[MedalType.Bronze];
        mFieldBronzeTime.text = Format.RaceTimes(mBronzeTime);

        mSilverTime = _times[MedalType.Silver];
        mFieldSilverTime.text = Format.RaceTimes(mSilverTime);

        mGoldTime = _times[MedalType.Gold];
        mFieldGoldTime.text = Format.RaceTimes(mGoldTime);

        // Medals are judged only after all three thresholds are stored, because AdjustMedal
        // compares the best time against these fields.
        AdjustMedal(_bestTime, MedalType.Bronze);
        AdjustMedal(_bestTime, MedalType.Silver);
        AdjustMedal(_bestTime, MedalType.Gold);
    }

    public void SetTutorial()
    {
        mLabelBronzeText.alpha = 1;
        mLabelBronzeText.color = mDefaultColor;
    }

    /// <summary>
    /// Returns _achieved unchanged, so the caller can record and return the flag in one step.
    /// </summary>
    private bool AdjustMedal(bool _achieved, UILocaLabel _medalTextLabel, UILabel _medalTimeLabel, UISprite _checkmark)
    {
        if (_achieved == true)
        {
            _medalTextLabel.color = mAchievedColor;
            _medalTimeLabel.color = mAchievedColor;
            _checkmark.spriteName = "check";
            _checkmark.color = mAchievedColor;
        }
        else
        {
            _medalTextLabel.color = mDefaultColor;
            _medalTimeLabel.color = mDefaultColor;
            _checkmark.spriteName = "dash";
            _checkmark.color = mDefaultColor;
        }

        return _achieved;
    }

    /// <summary>
    /// A medal counts as reached when the best time is positive and no greater than its threshold.
    /// With bronze at 60 and a best of 55, both 55 &lt;= 60 and 55 &gt; 0 hold, giving true; a best
    /// time of 0 or less never counts. The result is also stored in the matching Achieved property.
    /// Any other type returns false and changes nothing.
    /// </summary>
    public bool AdjustMedal(float _bestTime, MedalType _type)
    {
        switch (_type)
        {
            case MedalType.Bronze:
                bool _bronze = AdjustMedal(_bestTime <= mBronzeTime && _bestTime > 0, mLabelBronzeText, mFieldBronzeTime, mSpriteCheckmarkBronze);
                BronzeAchieved = _bronze;
                return _bronze;
            case MedalType.Silver:
                bool _silver = AdjustMedal(_bestTime <= mSilverTime && _bestTime > 0, mLabelSilverText, mFieldSilverTime, mSpriteCheckmarkSilver);
                SilverAchieved = _silver;
                return _silver;
            case MedalType.Gold:
                bool _gold = AdjustMedal(_bestTime <= mGoldTime && _bestTime > 0, mLabelGoldText, mFieldGoldTime, mSpriteCheckmarkGold);
                GoldAchieved = _gold;
                return _gold;
            default:
                return false;
        }
    }
}
