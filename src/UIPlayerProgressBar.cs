/*
 * Shows the player's name, level, XP and a slanted XP slider with evenly spaced separators, all
 * read from GameProgressManager. The constructor caches the labels, the children of Separators and
 * the UISlider on the parent, then fills them once. UpdateProgressBar, polled by the owner,
 * refreshes only when XP changed and realigns the separators when the level changed as well.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIPlayerProgressBar
{
	private UILabel mPlayerNameLabel;
	private UILabel mPlayerLevelLabel;
	private UILabel mPlayerXPLabel;
	private UISlider mPlayerXPSlider;
    /// <summary>
    /// Last shown values, compared with GameProgressManager to detect changes.
    /// </summary>
    private uint mPlayerXP;
	private uint mPlayerLV;
    private List<UISprite> mSeparators;
    /// <summary>
    /// Local x range over which separators are spread.
    /// </summary>
    private float SEPARATOR_MIN_XPOS = 26;
    private float SEPARATOR_MAX_XPOS = 290;

	public UIPlayerProgressBar(GameObject _parent)
	{
		mPlayerNameLabel = _parent.transform.Find("PlayerName").GetComponent<UILabel>();
		mPlayerLevelLabel = _parent.transform.Find("PlayerLevel").GetComponent<UILabel>();
		mPlayerXPLabel = _parent.transform.Find("PlayerXP").GetComponent<UILabel>();

        Transform t = _parent.transform.Find("Separators");
        mSeparators = new List<UISprite>();
        foreach (Transform c in t)
        {
            mSeparators.Add(c.GetComponent<UISprite>());
        }

		mPlayerXPSlider = _parent.GetComponent<UISlider>();

        mPlayerXP = GameProgressManager.Instance.PlayerExp;
        mPlayerLV = GameProgressManager.Instance.CurrentLevel;

		mPlayerNameLabel.text = GameProgressManager.Instance.PlayerName != null ? GameProgressManager.Instance.PlayerName : "Name";
		mPlayerLevelLabel.text = Loca.Get("Level") + " " + mPlayerLV;
		mPlayerXPLabel.text = mPlayerXP + " " + Loca.Get("XP");
		mPlayerXPSlider.sliderValue = MapRealPercentageToSlantedBarPercentage(GameProgressManager.Instance.RemainingExpForNextLevelPercentage());
        AdjustSeparators();
	}

	public void UpdatePlayerName()
	{
        // Falls back to an empty string, where the constructor uses "Name".
        mPlayerNameLabel.text = GameProgressManager.Instance.PlayerName != null ? GameProgressManager.Instance.PlayerName : string.Empty;
	}

	public void UpdateProgressBar()
	{
		if (mPlayerXP != GameProgressManager.Instance.PlayerExp)
		{
            mPlayerXP = GameProgressManager.Instance.PlayerExp;
			mPlayerXPLabel.text = mPlayerXP + " " + Loca.Get("XP");
			mPlayerXPSlider.sliderValue = MapRealPercentageToSlantedBarPercentage(GameProgressManager.Instance.RemainingExpForNextLevelPercentage());

			// The level is only checked inside the XP-change branch.
			if (mPlayerLV != GameProgressManager.Instance.CurrentLevel)
			{
				mPlayerLV = GameProgressManager.Instance.CurrentLevel;
				mPlayerLevelLabel.text = Loca.Get("Level") + " " + mPlayerLV;
				AdjustSeparators();
			}
		}		
	}

    /// <summary>
    /// Places one separator per 100 XP of the current level's span, minus one. For example, 500 XP
    /// gives 4 separators spaced (290-26)/5 = 52.8 apart, at x 78.8, 131.6, 184.4 and 237.2. At max
    /// level, or without data for the next level, the span is 0 and none show.
    /// </summary>
    private void AdjustSeparators()
    {
        uint totalExp;
        if (mPlayerLV < Data.PlayerProgressSteps.MaxLevel && Data.PlayerProgressSteps.Get((int)mPlayerLV + 1) != null)
        {
            totalExp = Data.PlayerProgressSteps.Get((int)mPlayerLV+1).PlayerExp - Data.PlayerProgressSteps.Get((int)mPlayerLV).PlayerExp;
        }
        else
        {
            totalExp = 0;
        }
        
        uint separators = (uint)Mathf.Max(0f, (float)(totalExp / 100 - 1));

        // If the bar has fewer separator sprites than needed, all are hidden rather than a partial
        // set shown.
        if (mSeparators.Count < separators)
        {
            for (int i = 0; i < mSeparators.Count; i++)
            {
                mSeparators[i].enabled = false;
            }
        }
        else
        {
            float separatorSpacing = (SEPARATOR_MAX_XPOS - SEPARATOR_MIN_XPOS) / ((float)separators + 1);
            for (int i = 0; i < mSeparators.Count; i++)
            {
                if (i + 1 <= separators)
                {
                    Vector3 tempLocalPosition;
                    tempLocalPosition = mSeparators[i].transform.localPosition;
                    tempLocalPosition.x = SEPARATOR_MIN_XPOS + separatorSpacing * (i + 1);
                    tempLocalPosition.y = 2;
                    mSeparators[i].transform.localPosition = tempLocalPosition;

                    mSeparators[i].enabled = true;
                    // 128/255, about half alpha.
                    mSeparators[i].alpha = 128.0f/255.0f;
                }
                else
                    mSeparators[i].enabled = false;
            }
        }
    }

    /// <summary>
    /// Maps 0..1 onto 0.12..1; for example, 0.5 becomes 0.12 + 0.5 * 0.88 = 0.56.
    /// </summary>
    private float MapRealPercentageToSlantedBarPercentage(float _percentage)
    {
        float diagonalOffset = 0.12f;
        float percentageRemainder = 0.88f;
        return diagonalOffset + _percentage * percentageRemainder;
    }
}
