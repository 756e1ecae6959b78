/*
 * Shows and hides the HUD panel that reports the result of playing a card. The constructor looks
 * up the panel's sprites and labels once and disables them. ShowCardNotification sends each result
 * type to a private Show method, which turns on the widgets that type uses.
 * HideCardPlayedNotification sends the same type to a matching Hide method. Show methods only turn
 * widgets on, so when moving from one type to another the caller must first hide the previous type
 * or call HideAnyCardPlayedNotification; otherwise widgets of the earlier type stay visible.
 */
using UnityEngine;

public class CardPlayedNotificationHandler 
{	
	private UISprite mCardPlayedNotifBackground;
	private UISprite mCardPlayedNotifEnergy;
	private UILabel mCardPlayedNotifTimingMessage;
	private UILabel mCardPlayedNotifCardValue;
	/// <summary>
	/// This field and mCardPlayedNotifBoostMessage are both read from the same child named
	/// BoostMessage, so they hold the same label, and disabling through one hides what the other
	/// shows.
	/// </summary>
	private UILabel mCarPlayedNotifBoostLabel;
	private UISprite mCardPlayedNotifStar;
	private UILabel mCardPlayedNotifPlus;
	private UILabel mCardPlayedNotifBoostMessage;
	private UISprite mCardPlayedNotifBoostStarR;
	private UISprite mCardPlayedNotifBoostStarL;

	public CardPlayedNotificationHandler(GameObject _parent)
	{	
		// If a child is missing, Find returns null and the chained GetComponent call throws, so
		// the parent must contain every child named below.
		Transform t = _parent.transform;
		mCardPlayedNotifBackground = t.Find("Background").GetComponent<UISprite>();
		mCardPlayedNotifEnergy = t.Find("Energy").GetComponent<UISprite>();
		mCardPlayedNotifTimingMessage = t.Find("TimingLabel").GetComponent<UILabel>();
		mCardPlayedNotifCardValue = t.Find("Value").GetComponent<UILabel>();
		mCarPlayedNotifBoostLabel = t.Find("BoostMessage").GetComponent<UILabel>();
		mCardPlayedNotifStar = t.Find("Star").GetComponent<UISprite>();
		mCardPlayedNotifPlus = t.Find("+").GetComponent<UILabel>();
		mCardPlayedNotifBoostMessage = t.Find("BoostMessage").GetComponent<UILabel>();

		// The boost text is set once here, and again each time a Boost notification is shown with
		// _update true.
		mCardPlayedNotifBoostMessage.text = Loca.Get("HUDCardPlayedNotificationSpeedBoost");
		
		// The boost stars are searched by name across the whole scene, not under _parent, so they
		// must exist there as active objects when this runs.
		mCardPlayedNotifBoostStarR = GameObject.Find("BoostStarR").GetComponent<UISprite>();
		mCardPlayedNotifBoostStarL = GameObject.Find("BoostStarL").GetComponent<UISprite>();
		
		// Everything starts hidden. The shared boost label is disabled through
		// mCarPlayedNotifBoostLabel, which is the same component as mCardPlayedNotifBoostMessage.
		mCardPlayedNotifBackground.enabled = false;
		mCardPlayedNotifEnergy.enabled = false;
		mCardPlayedNotifTimingMessage.enabled = false;
		mCardPlayedNotifCardValue.enabled = false;
		mCarPlayedNotifBoostLabel.enabled = false;
		mCardPlayedNotifStar.enabled = false;
		mCardPlayedNotifPlus.enabled = false;
		mCardPlayedNotifBoostStarR.enabled = false;
		mCardPlayedNotifBoostStarL.enabled = false;

	}

	/// <summary>
	/// _update controls whether colours and texts are rewritten. With false, the widgets are only
	/// re-enabled and keep the colour and message from the last updating call, though Bad, Good,
	/// Perfect and Boost still refresh the card value label. Types without a case here do nothing.
	/// </summary>
	public void ShowCardNotification(CardPlayedNotificatonType _type, bool _update, int _cardValue)
	{
		switch (_type) {
		case CardPlayedNotificatonType.FarFromCheckpoint :
		case CardPlayedNotificatonType.CheckpointMissed :
		case CardPlayedNotificatonType.WrongShape :
		case CardPlayedNotificatonType.NotEnoughEnergy :
			// These four failure types share one layout of background and message only; the type
			// is passed through so the message text can be chosen.
			ShowWrongShapeNotification(_update, _type);
			break;
		case CardPlayedNotificatonType.WrongTerrain :
			ShowWrongTerrainNotification(_update);
			break;
		case CardPlayedNotificatonType.Bad :
			ShowBadCardNotification(_update, _cardValue);
			break;
		case CardPlayedNotificatonType.Good :
			ShowGoodCardNotification(_update, _cardValue);
			break;
		case CardPlayedNotificatonType.Perfect :
			ShowPerfectCardNotification(_update, _cardValue);
			break;
		case CardPlayedNotificatonType.Boost :
			ShowBoostCardNotification(_update, _cardValue);
			break;
			
		default :
			break;
		}
	}

	/// <summary>
	/// Wrong terrain also shows the star and the value. When updating, it forces the value text to
	/// 0 whatever card value the caller has.
	/// </summary>
	private void ShowWrongTerrainNotification(bool _update)
	{
		mCardPlayedNotifBackground.enabled = true;
		mCardPlayedNotifTimingMessage.enabled = true;
		mCardPlayedNotifCardValue.enabled = true;
		mCardPlayedNotifStar.enabled = true;

		if (_update) {
			mCardPlayedNotifBackground.color = Props.CARD_PLAYED_NOTIF_COLOR_WRONG;			
			mCardPlayedNotifTimingMessage.text = Loca.Get("HUDCardPlayedNotificationWrongTerrain");
			mCardPlayedNotifCardValue.text = "0";
		}
	}

	/// <summary>
	/// Only the background and timing message are enabled; the value, star and energy widgets keep
	/// whatever state they already had.
	/// </summary>
	private void ShowWrongShapeNotification(bool _update, CardPlayedNotificatonType _type)
	{
		mCardPlayedNotifBackground.enabled = true;
		mCardPlayedNotifTimingMessage.enabled = true;

		if (_update) {
            mCardPlayedNotifBackground.color = Props.CARD_PLAYED_NOTIF_COLOR_WRONG;

			switch (_type) {
			case CardPlayedNotificatonType.CheckpointMissed :
				mCardPlayedNotifTimingMessage.text = Loca.Get("HUDCardPlayedNotificationCheckpointMissed");
				break;

			case CardPlayedNotificatonType.FarFromCheckpoint :
				mCardPlayedNotifTimingMessage.text = Loca.Get("HUDCardPlayedNotificationFarFromCheckpoint");
				break;

			case CardPlayedNotificatonType.NotEnoughEnergy :
				mCardPlayedNotifTimingMessage.text = Loca.Get("HUDCardPlayedNotificationNotEnoughEnergy");
				break;

			case CardPlayedNotificatonType.WrongShape :
				mCardPlayedNotifTimingMessage.text = Loca.Get("HUDCardPlayedNotificationWrong");
				break;
				
			default :
				break;
			}
		}
	}	

	/// <summary>
	/// Bad shows neither the energy icon nor the plus sign, unlike Good, Perfect and Boost.
	/// </summary>
	private void ShowBadCardNotification(bool _update, int _cardValue)
	{
		mCardPlayedNotifBackground.enabled = true;
		mCardPlayedNotifTimingMessage.enabled = true;
		mCardPlayedNotifCardValue.enabled = true;
		mCardPlayedNotifStar.enabled = true;

		if (_update) {
			mCardPlayedNotifBackground.color = Props.CARD_PLAYED_NOTIF_COLOR_BAD;			
			mCardPlayedNotifTimingMessage.text = Loca.Get("HUDCardPlayedNotificationBad");
		}
		
		// The label is rewritten only when its text differs from the new value. For example,
		// showing 3 twice in a row leaves the label untouched on the second call.
		if (string.Compare(mCardPlayedNotifCardValue.text, _cardValue.ToString()) != 0) {
			mCardPlayedNotifCardValue.text = _cardValue.ToString();
		}		
	}

	private void ShowGoodCardNotification(bool _update, int _cardValue)
	{
		mCardPlayedNotifBackground.enabled = true;
		mCardPlayedNotifEnergy.enabled = true;
		mCardPlayedNotifTimingMessage.enabled = true;
		mCardPlayedNotifCardValue.enabled = true;
		mCardPlayedNotifStar.enabled = true;
		mCardPlayedNotifPlus.enabled = true;

		if (_update) {
			mCardPlayedNotifBackground.color = Props.CARD_PLAYED_NOTIF_COLOR_GOOD;
			// Good uses the energybar_2_blue sprite, while Perfect and Boost use energybar_3_blue.
			mCardPlayedNotifEnergy.spriteName = "energybar_2_blue";
			mCardPlayedNotifTimingMessage.text = Loca.Get("HUDCardPlayedNotificationGood");
		}
		
		if (string.Compare(mCardPlayedNotifCardValue.text, _cardValue.ToString()) != 0) {
			mCardPlayedNotifCardValue.text = _cardValue.ToString();
		}
	}

	private void ShowPerfectCardNotification(bool _update, int _cardValue)
	{
		mCardPlayedNotifBackground.enabled = true;
		mCardPlayedNotifEnergy.enabled = true;
		mCardPlayedNotifTimingMessage.enabled = true;
		mCardPlayedNotifCardValue.enabled = true;
		mCardPlayedNotifStar.enabled = true;
		mCardPlayedNotifPlus.enabled = true;
		
		if (_update) {
			mCardPlayedNotifBackground.color = Props.CARD_PLAYED_NOTIF_COLOR_PERFECT;
			mCardPlayedNotifEnergy.spriteName = "energybar_3_blue";
            mCardPlayedNotifTimingMessage.text = Loca.Get("HUDCardPlayedNotificationPerfect");
		}
		
		if (string.Compare(mCardPlayedNotifCardValue.text, _cardValue.ToString()) != 0) {
			mCardPlayedNotifCardValue.text = _cardValue.ToString();
		}
	}

	/// <summary>
	/// Boost shows the Perfect layout plus the boost message and both scene-level boost stars. Its
	/// timing text reuses the Perfect localisation key.
	/// </summary>
	private void ShowBoostCardNotification(bool _update, int _cardValue)
	{
		mCardPlayedNotifBackground.enabled = true;
		mCardPlayedNotifEnergy.enabled = true;
		mCardPlayedNotifTimingMessage.enabled = true;
		mCardPlayedNotifCardValue.enabled = true;
		mCardPlayedNotifStar.enabled = true;
		mCardPlayedNotifPlus.enabled = true;
		mCardPlayedNotifBoostMessage.enabled = true;

		mCardPlayedNotifBoostStarR.enabled = true;
		mCardPlayedNotifBoostStarL.enabled = true;

		if (_update) {
			mCardPlayedNotifBackground.color = Props.CARD_PLAYED_NOTIF_COLOR_BOOST;
			mCardPlayedNotifEnergy.spriteName = "energybar_3_blue";
            mCardPlayedNotifTimingMessage.text = Loca.Get("HUDCardPlayedNotificationPerfect");
            mCardPlayedNotifBoostMessage.text = Loca.Get("HUDCardPlayedNotificationSpeedBoost");
		}
		
		if (string.Compare(mCardPlayedNotifCardValue.text, _cardValue.ToString()) != 0) {
			mCardPlayedNotifCardValue.text = _cardValue.ToString();
		}
	}


	/// <summary>
	/// Turns off every widget any Show method can enable, including the boost stars and the shared
	/// boost label, whatever type was shown last.
	/// </summary>
	public void HideAnyCardPlayedNotification()
	{		
		mCardPlayedNotifBackground.enabled = false;
		mCardPlayedNotifEnergy.enabled = false;
		mCardPlayedNotifTimingMessage.enabled = false;
		mCardPlayedNotifCardValue.enabled = false;
		mCardPlayedNotifStar.enabled = false;
		mCardPlayedNotifPlus.enabled = false;
		mCardPlayedNotifBoostStarR.enabled = false;
		mCardPlayedNotifBoostStarL.enabled = false;
		mCarPlayedNotifBoostLabel.enabled = false;
	}


	/// <summary>
	/// The type passed must be the one last shown, because each type disables a different subset.
	/// For example, hiding as WrongShape after a Boost leaves the energy, value, star, plus and
	/// boost widgets visible.
	/// </summary>
	public void HideCardPlayedNotification(CardPlayedNotificatonType _lastCardPlayedType)
	{
		switch (_lastCardPlayedType) {
		case CardPlayedNotificatonType.FarFromCheckpoint :
		case CardPlayedNotificatonType.CheckpointMissed :
		case CardPlayedNotificatonType.WrongShape :
		case CardPlayedNotificatonType.NotEnoughEnergy :
			HideWrongShapeNotification();
			break;
		case CardPlayedNotificatonType.WrongTerrain :
			HideWrongTerrainNotification();
			break;
		case CardPlayedNotificatonType.Bad :
			HideBadCardNotification();
			break;
		case CardPlayedNotificatonType.Good :
			HideGoodCardNotification();
			break;
		case CardPlayedNotificatonType.Perfect :
			HidePerfectCardNotification();
			break;
		case CardPlayedNotificatonType.Boost :
			HideBoostCardNotification();
			break;
			
		default :
			break;
		}
	}
	
	/// <summary>
	/// Disables only the two widgets that ShowWrongShapeNotification enables.
	/// </summary>
	private void HideWrongShapeNotification()
	{
		mCardPlayedNotifBackground.enabled = false;
		mCardPlayedNotifTimingMessage.enabled = false;
	}

	private void HideWrongTerrainNotification()
	{
		mCardPlayedNotifBackground.enabled = false;
		mCardPlayedNotifTimingMessage.enabled = false;
		mCardPlayedNotifCardValue.enabled = false;
		mCardPlayedNotifStar.enabled = false;
	}
	
	private void HideBadCardNotification()
	{
		mCardPlayedNotifBackground.enabled = false;
		mCardPlayedNotifTimingMessage.enabled = false;
		mCardPlayedNotifCardValue.enabled = false;
		mCardPlayedNotifStar.enabled = false;
	}
	
	private void HideGoodCardNotification()
	{
		mCardPlayedNotifBackground.enabled = false;
		mCardPlayedNotifEnergy.enabled = false;
		mCardPlayedNotifTimingMessage.enabled = false;
		mCardPlayedNotifCardValue.enabled = false;
		mCardPlayedNotifStar.enabled = false;
		mCardPlayedNotifPlus.enabled = false;
	}
	
	private void HidePerfectCardNotification()
	{
		mCardPlayedNotifBackground.enabled = false;
		mCardPlayedNotifEnergy.enabled = false;
		mCardPlayedNotifTimingMessage.enabled = false;
		mCardPlayedNotifCardValue.enabled = false;
		mCardPlayedNotifStar.enabled = false;
		mCardPlayedNotifPlus.enabled = false;
	}

	/// <summary>
	/// Apart from HideAnyCardPlayedNotification, only this variant turns off the boost stars and
	/// the boost label.
	/// </summary>
	private void HideBoostCardNotification()
	{
		mCardPlayedNotifBackground.enabled = false;
		mCardPlayedNotifEnergy.enabled = false;
		mCardPlayedNotifTimingMessage.enabled = false;
		mCardPlayedNotifCardValue.enabled = false;
		mCardPlayedNotifStar.enabled = false;
		mCardPlayedNotifPlus.enabled = false;
		mCardPlayedNotifBoostStarR.enabled = false;
		mCardPlayedNotifBoostStarL.enabled = false;
		mCarPlayedNotifBoostLabel.enabled = false;
	}
}
