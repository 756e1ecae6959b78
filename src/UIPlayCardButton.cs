/*
 * Forwards a press or click on this card button to GamePlayScreen.CardButtonPlayCard, passing its
 * GameObject; m_Trigger picks which NGUI input message counts, and a disabled component ignores
 * both.
 */
using UnityEngine;

public class UIPlayCardButton : MonoBehaviour
{
    public enum CardTriggerType
    {
        Click,
        Press
    }

    public CardTriggerType m_Trigger;

    /// <summary>
    /// Fires on press down only; the release call with _pressed false is ignored.
    /// </summary>
    protected virtual void OnPress(bool _pressed)
    {
        if (enabled && _pressed && m_Trigger == CardTriggerType.Press)
        {
            GamePlayScreen.Instance.CardButtonPlayCard(gameObject);
        }
    }

    protected virtual void OnClick()
    {
        if (enabled && m_Trigger == CardTriggerType.Click)
        {
            GamePlayScreen.Instance.CardButtonPlayCard(gameObject);
        }
    }
}
