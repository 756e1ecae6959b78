/*
 * Drives one reward entry in the results scroll grid. Init sets the reason label, builds a big
 * menu card for the card ID, and raises the card widgets' depth by a per-entry amount so each
 * entry's card sits in its own depth band. ChangeDepthBack undoes that shift. StartAnimation and
 * the particle methods let the owning screen play the entry's clips and the card's particle
 * effect.
 */
using UnityEngine;

public class ResultScreenScrollGridContent
{
    public ResultScreenScrollGridContent(Transform _root)
    {
        Root = _root;
        mLabelRewardReason = _root.FindChild("AnimationTransform/FieldRewardReason").GetComponent<UILocaLabel>();
        mMenuCardRootTransform = _root.FindChild("AnimationTransform/MenuCardBig");
        mAnimation = _root.FindChild("AnimationTransform").animation;

        _root.gameObject.SetActiveRecursively(false);
    }

    #region Fields
    private UILocaLabel mLabelRewardReason;
    private UIMenuCard mMenuCard;
    private Transform mMenuCardRootTransform;
    private Animation mAnimation;

    private int mDepthAnimating;
    #endregion
    #region Properties
    public Transform Root { get; private set; }
    #endregion

    public void Init(ResultsScreen.RewardReason _reason, int _cardID, int _depthIndex)
    {
        mLabelRewardReason.locaTag = GetLocaTag(_reason);
        mMenuCard = new UIMenuCard(mMenuCardRootTransform.gameObject, _cardID, UIMenuCard.UIMenuCardType.BigCard);

        // Index 2 gives 201, which moves a widget at depth 5 to 206, and ChangeDepthBack later
        // subtracts the same 201.
        mDepthAnimating = 100 * _depthIndex + 1;
        ChangeDepth(mDepthAnimating);
    }

    public void SetActive(bool _active)
    {
        Root.gameObject.SetActiveRecursively(_active);
    }

    public AnimationState StartAnimation(string _animationName)
    {
        mAnimation.Play(_animationName);
        // The returned AnimationState lets the caller poll the time or length of the clip that was
        // just started.
        return mAnimation[_animationName];
    }

    public void PlayParticles()
    {
        if(mMenuCard != null)
        {
            mMenuCard.PlayParticles();
        }
    }

    /// <summary>
    /// Returns false as long as Init has not yet created a card.
    /// </summary>
    public bool UpdateParticles()
    {
        if(mMenuCard != null)
        {
            return mMenuCard.UpdateParticles();
        }
        return false;
    }

    public void ChangeDepthBack()
    {
        ChangeDepth(-mDepthAnimating);
    }

    private void ChangeDepth(int _quantity)
    {
        foreach(UIWidget widget in mMenuCardRootTransform.GetComponentsInChildren<UIWidget>())
        {
            // A shift that would leave depth at zero or below is skipped, so a lowering step
            // leaves such a widget at its raised depth.
            if (widget.depth + _quantity > 0)
            {
                widget.depth += _quantity;
            }
        }
    }

    private string GetLocaTag(ResultsScreen.RewardReason _reason)
    {
        switch(_reason)
        {
            case ResultsScreen.RewardReason.BronzeAchieved:
                return "MENU_RESULTS_Bronze_Time";
            case ResultsScreen.RewardReason.SilverAchieved:
                return "MENU_RESULTS_Silver_Time";
            case ResultsScreen.RewardReason.GoldAchieved:
                return "MENU_RESULTS_Gold_Time";
            case ResultsScreen.RewardReason.HundredXP:
                return "MENU_RESULTS_Each_100_XP";
            case ResultsScreen.RewardReason.LevelUp:
                return "MENU_RESULTS_Level_Up";
            default:
                // Reasons without a case get an empty tag.
                return string.Empty;
        }
    }
}
