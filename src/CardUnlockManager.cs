/// <summary>
/// Unlocks cards by the card table's rules: by medal on a track, by level, at a level-up and by
/// code. The unlock state is kept by GameProgressManager.
/// </summary>
public class CardUnlockManager
{
	private static CardUnlockManager sInstance;

	public static CardUnlockManager Instance
	{
		get
		{
			if (sInstance == null)
			{
				sInstance = new CardUnlockManager();
			}
			return sInstance;
		}
	}

	public CardUnlockResult TryUnlockCard(MedalType _medal, TrackType _track, out int _cardId)
	{
		return Unlock(Data.CardsDatabase.GetCardUnlockableByMedalType(_medal, _track), out _cardId);
	}

	public CardUnlockResult TryUnlockCard(int _level, bool _levelUp)
	{
		int cardId;
		return TryUnlockCard(_level, _levelUp, out cardId);
	}

	/// <summary>
	/// At a level-up the level's reward card; otherwise the next still locked card of exactly that
	/// level.
	/// </summary>
	public CardUnlockResult TryUnlockCard(int _level, bool _levelUp, out int _cardId)
	{
		if (_levelUp)
		{
			return Unlock(Data.CardsDatabase.GetCardUnlockableByLevelUp(_level), out _cardId);
		}
		CardData[] cards = Data.CardsDatabase.GetCardsUnlockableByLevel(_level);
		foreach (CardData card in cards)
		{
			if (!GameProgressManager.Instance.IsCardUnlocked(card.Id))
			{
				return Unlock(card, out _cardId);
			}
		}
		_cardId = -1;
		return cards.Length > 0 ? CardUnlockResult.AlreadyUnlocked : CardUnlockResult.NotFound;
	}

	public CardUnlockResult TryUnlockCard(string _code, out int _cardId)
	{
		return Unlock(Data.CardsDatabase.GetCardUnlockableByCode(_code), out _cardId);
	}

	public void UnlockAllCards()
	{
		foreach (CardData card in Data.CardsDatabase.Cards)
		{
			GameProgressManager.Instance.SetCardUnlocked(card.Id);
		}
	}

	/// <summary>
	/// The cards a new player starts with: the level 0 cards.
	/// </summary>
	public void UnlockInitialCards()
	{
		foreach (CardData card in Data.CardsDatabase.GetCardsUnlockableByLevel(0))
		{
			GameProgressManager.Instance.SetCardUnlocked(card.Id);
		}
	}

	private CardUnlockResult Unlock(CardData _card, out int _cardId)
	{
		_cardId = -1;
		if (_card == null)
		{
			return CardUnlockResult.NotFound;
		}
		if (GameProgressManager.Instance.IsCardUnlocked(_card.Id))
		{
			return CardUnlockResult.AlreadyUnlocked;
		}
		GameProgressManager.Instance.SetCardUnlocked(_card.Id);
		_cardId = _card.Id;
		return CardUnlockResult.SuccessfullyUnlocked;
	}
}
