using UnityEngine;
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Collections.Generic;

[ExecuteInEditMode]
public class GameProgressManager
{
	public static readonly string FILE_NAME = "AsSaveFile.cjc";
	//Generate an AES KEY here https://www.random.org/cgi-bin/randbyte?nbytes=32&format=h
	private static readonly byte[] AES_KEY	= { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
	//Generate an IV here https://www.random.org/cgi-bin/randbyte?nbytes=16&format=h
	private static readonly byte[] AES_IV	= { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
	
	private static bool ENCRYPTION_ENABLED = true;
	
	private static GameProgressManager mInstance = new GameProgressManager();

	private GameProgressData mData;

	#region Static Access
	public static GameProgressManager Instance {
		get {
			return mInstance;
		}
	}
	#endregion

	#region Getters
	/// <summary>
	/// Returns the Current Level based on the current experience
	/// </summary>
	/// <value>The current level.</value>
	public uint CurrentLevel {
		get {
			return Data.PlayerProgressSteps.GetLevel(mData.mPlayerExp);
		}
	}
	/// <summary>
	/// Returns the Current Player Experience
	/// </summary>
	/// <value>The player EXP.</value>
	public uint PlayerExp {
		get {
			return mData.mPlayerExp;
		}
	}
    
    public TrackType LastUnlockedTrack {
        get {
			return Data.PlayerProgressSteps.GetTrack(mData.mPlayerExp);
        }
    }

	public TrackType LastUnlockedTrackWhenRSSEntered{
		get{
			return Data.PlayerProgressSteps.GetTrackFromLevel((uint)mData.mLastLevelEnteringRSS);
		}
	}
	/// <summary>
	/// Gets the total unlocked card slots.
	/// </summary>
	/// <value>The total unlocked card slots.</value>
	public uint TotalUnlockedCardSlots
	{
		get
		{
			return Data.PlayerProgressSteps.GetNumberOfCardSlots(mData.mPlayerExp);
		}
	}
	/// <summary>
	/// Gets the total energy for your car.
	/// </summary>
	/// <value>The total energy.</value>
	public uint TotalEnergy
	{
		get
		{
			return Data.PlayerProgressSteps.GetEnergy(mData.mPlayerExp);
		}
	}
	/// <summary>
	/// Gets or sets a value indicating whether sound effects are enabled.
	/// </summary>
	/// <value><c>true</c> if sound effects enabled; otherwise, <c>false</c>.</value>
	public bool SoundEffectsEnabled{
		get{return mData.mSoundEffectsEnabled;}
		set{mData.mSoundEffectsEnabled = value;}
	}
	/// <summary>
	/// Gets or sets a value indicating whether music is enabled.
	/// </summary>
	/// <value><c>true</c> if music enabled; otherwise, <c>false</c>.</value>
	public bool MusicEnabled{
		get{return mData.mMusicEnabled;}
		set{mData.mMusicEnabled = value;}
	}
	/// <summary>
	/// Gets or sets the volume of the sound effects.
	/// </summary>
	/// <value>The sound volume.</value>
	public float SoundVolume{
		get{return mData.mSoundVolume;}
		set{mData.mSoundVolume = value;}
	}
	/// <summary>
	/// Gets or sets the volume of the music.
	/// </summary>
	/// <value>The music volume.</value>
	public float MusicVolume{
		get{return mData.mMusicVolume;}
		set{mData.mMusicVolume = value;}
	}
	/// <summary>
	/// Gets a value indicating whether this <see cref="GameProgressManager"/> is loaded.
	/// </summary>
	/// <value><c>true</c> if is loaded; otherwise, <c>false</c>.</value>
	public bool IsLoaded{
		get{
			return !ReferenceEquals(mData, null);
		}
	}
	
	public int NumberOfRalliesRaced{
		get{
			return mData.mNumberOfRalliesRaced;
		}
		set{
			mData.mNumberOfRalliesRaced = value;
		}
	}
	
	public int NumberOfGoldMedalsWon{
		get{
			return mData.mNumberOfGoldMedalsWon;
		}
		set{
			mData.mNumberOfGoldMedalsWon = value;
		}
	}
	
	public int NumberOfSilverMedalsWon{
		get{
			return mData.mNumberOfSilverMedalsWon;
		}
		set{
			mData.mNumberOfSilverMedalsWon = value;
		}
	}
	
	public int NumberOfBronzeMedalsWon{
		get{
			return mData.mNumberOfBronzeMedalsWon;
		}
		set{
			mData.mNumberOfBronzeMedalsWon = value;
		}
	}
	
	public float TotalKilometers{
		get{
			return mData.mTotalKilometers;
		}
		set{
			mData.mTotalKilometers = value;
		}
	}

	public string PlayerName{
		get; private set;
	}
	
	public Dictionary<int, AchievementInfo> Achievements{
		get{
			return mData.mAchievements; 
		}
	}
	
	public int PerfectTimings{
		get{
			return mData.mPerfectTimings;
		}
		set{
			mData.mPerfectTimings = value;
		}
	}
	
	public int LastLevelEnteringROS{
		get{
			return mData.mLastLevelEnteringROS;
		}
		set{
			mData.mLastLevelEnteringROS = value;
		}
	}
	
	public int LastLevelEnteringRSS{
		get{
			return mData.mLastLevelEnteringRSS;
		}
		set{
			mData.mLastLevelEnteringRSS = value;
		}
	}

	public int LastRacePlayedIndex{
		get{
			return mData.mLastRacePlayed;
		}
		set{
			mData.mLastRacePlayed = value;
		}
	}

	#endregion
	public void SetPlayerName(string _name){
		PlayerName = _name;
		TopBar.Instance.UpdatePlayerName();
	}

    #region Experience and Level
	/// <summary>
	/// Adds the specified amount of player exp.
	/// </summary>
	/// <param name="_amount">Amount.</param>
	private void AddExp(uint _amount)
	{
		// Caps at MaxExp; note the uint sum can wrap if _amount is near uint.MaxValue, which would
		// skip the cap.
		if (_amount + mData.mPlayerExp >= Data.PlayerProgressSteps.MaxExp) 
		{
			mData.mPlayerExp = Data.PlayerProgressSteps.MaxExp;
		} 
		else 
		{
			mData.mPlayerExp += _amount;
		}
	}
	/// <summary>
	/// Calculates the remaining exp for next level.
	/// </summary>
	/// <returns>The for next level.</returns>
	public uint RemainingExpForNextLevel()
	{
		PlayerProgressDatabase playerProgressSteps = Data.PlayerProgressSteps;
		if (CurrentLevel >= playerProgressSteps.MaxLevel) 
		{
			return 0;
		}
		// GetPlayerExp(level) is treated as the exp needed to leave that level, so this is the gap
		// to the next threshold, e.g. threshold 300 with 250 exp gives 50.
		return playerProgressSteps.GetPlayerExp(CurrentLevel) - mData.mPlayerExp;
	}
	/// <summary>
	/// Gets the remaining Exp percentage for next level.
	/// </summary>
	/// <returns>The for next level percentage.</returns>
	public float RemainingExpForNextLevelPercentage()
	{
		PlayerProgressDatabase playerProgressSteps = Data.PlayerProgressSteps;

		//If we have reached the maximum level or stage, we just need a max exp to do the calcualtion
		if (CurrentLevel >= playerProgressSteps.MaxLevel)
		{
			return 1.0f;
		}

		// Fraction of the current level already filled: with thresholds 200 and 300 and 250 exp,
		// remaining is 50 over a span of 100, giving 0.5.
		return Mathf.Clamp01(1.0f - (float)RemainingExpForNextLevel() 
		                     / (float)(playerProgressSteps.GetPlayerExp(CurrentLevel) - playerProgressSteps.GetPlayerExp(CurrentLevel - 1)));
	}

	/// <summary>
	/// Trys the level up.
	/// </summary>
	/// <returns><c>true</c>, if level up was tryed, <c>false</c> otherwise.</returns>
	/// <param name="_newExpObtained">New exp obtained.</param>
	/// <param name="_level">Level.</param>
	public bool TryLevelUp(uint _newExpObtained,  out uint _level)
	{
		// Level is read before AddExp so the reported level-up can be computed from the old value.
		uint oldLevel = Data.PlayerProgressSteps.GetLevel(mData.mPlayerExp);
		//if we reached maximum level we already set the value to maximum and return that we got no levelup
		if (CurrentLevel >=Data.PlayerProgressSteps.MaxLevel)
		{
			_level = CurrentLevel;
			return false;		
		}
		
		//check if we level up
		if (_newExpObtained >= RemainingExpForNextLevel())
		{
			_level = oldLevel + 1;
			AddExp(_newExpObtained);
			return true;
		}

		AddExp(_newExpObtained);
		_level =  oldLevel;
		return false;
	}
	#endregion
    #region Cards
	/// <summary>
	/// Gets an array containing the unique IDs of all unlocked Cards
	/// </summary>
	/// <returns>The unlocked card identifiers.</returns>
	public int[] GetUnlockedCardIds()
	{
		int[] unlockedIds = new int[mData.mUnlockedCards.Keys.Count];
		int i = 0;
		foreach (int key in mData.mUnlockedCards.Keys) 
		{
			unlockedIds[i] = key;
			i++;
		}
		return unlockedIds;
	}
	
	/// <summary>
	/// Gets the unlocked cards.
	/// </summary>
	/// <returns>The unlocked cards.</returns>
	public CardData[] GetUnlockedCards()
	{
		List<CardData> unlockedCards = new List<CardData>();
		foreach (int key in mData.mUnlockedCards.Keys) 
		{
			unlockedCards.Add(Data.CardsDatabase.Get(key));
		}
		return unlockedCards.ToArray();
	}

	/// <summary>
	/// Gets all unlocked specials.
	/// </summary>
	/// <returns>The unlocked cards.</returns>
	public CardData[] GetSpecialUnlockedCards()
	{
		List<CardData> unlockedCards = new List<CardData>();
		foreach (int key in mData.mUnlockedCards.Keys) 
		{
			if(Data.CardsDatabase.Get(key).IsSpecialCard)
				unlockedCards.Add(Data.CardsDatabase.Get(key));
		}
		
		return unlockedCards.ToArray();
	}
	
	/// <summary>
	/// Gets the unlocked cards.
	/// </summary>
	/// <returns>The unlocked cards.</returns>
	/// <param name="_terrainFilter">List of Terrain types to filter the cards.</param>
	/// <param name="_cardShapeFilter">List of CardShapes to filter the cards.</param>
	/// <param name="_filterByLevel">If set to <c>true</c> Will only grab cards until the current player level, given card level is treated as Minimum Level</param>
	public CardData[] GetUnlockedCards(List<TerrainType> _terrainFilter, List<CardShape> _cardShapeFilter, bool _filterByLevel ,bool _addNonSpecials)
	{
		// Passing uint.MaxValue through an int cast yields -1, so the level limit value differs
		// when filtering is off; FilterCards decides how -1 is treated.
		return CardDatabase.FilterCards(GetUnlockedCards(), _terrainFilter, _cardShapeFilter, (int)(_filterByLevel ? CurrentLevel : uint.MaxValue), _addNonSpecials);
	}
	
	/// <summary>
	/// Determines whether this card id is unlocked.
	/// </summary>
	/// <returns><c>true</c> if this card is unlocked; otherwise, <c>false</c>.</returns>
	/// <param name="_uniqueId">UniqueID of the Card</param>
	public bool IsCardUnlocked(int _uniqueId)
	{
		if(mData.mUnlockedCards.ContainsKey(_uniqueId))
		{
			return mData.mUnlockedCards[_uniqueId].Unlocked;
		}
		return false;
	}
	
	/// <summary>
	/// Sets the card unlocked.
	/// </summary>
	/// <param name="_uniqueId">UniqueID of the Card</param>
	public void SetCardUnlocked(int _uniqueId)
	{
		if(mData.mUnlockedCards.ContainsKey(_uniqueId))
		{
			mData.mUnlockedCards[_uniqueId].Unlocked = true;
		}
		else
		{
			mData.mUnlockedCards[_uniqueId] = new Unlocker(_uniqueId, true);
		}
	}
	
	/// <summary>
	/// Unlocks all Cards
	/// </summary>
	public void UnlockAllCards()
	{
		for (int i = 0; i < Data.CardsDatabase.Cards.Length; i++) 
		{
			SetCardUnlocked(Data.CardsDatabase.Cards[i].Id);
		}
	}


	#endregion
    
	#region Achievment

	public Dictionary<int, AchievementInfo> GetAccomplishedAchievements()
		{
			return Achievements;
		}
	
	#endregion
    
    #region Tutorial
    public TutorialProgress CurrentTutorialProgress{
        get{return mData.mTutorialProgress;}
    }
    #endregion
    #region Tracks
    public float GetTrackBestTimeAchieved(TrackType _track){
        float timeAchieved = 0.0f;
        if(mData.mTrackBestTimes.TryGetValue((int)_track, out timeAchieved)){
            return timeAchieved;
        }
        return 0.0f;
    }
    
    /// <summary>
    /// Only replaces an existing entry; a track missing from the dictionary never records a time.
    /// Defaults start at PositiveInfinity so the first finished time always counts as a new best.
    /// </summary>
    public bool TryNewBestTrackTime(TrackType _track, float _newTrackTime){
        float timeAchieved = 0.0f;
        if(mData.mTrackBestTimes.TryGetValue((int)_track, out timeAchieved)){
            if(_newTrackTime < timeAchieved)
            {
                mData.mTrackBestTimes[(int)_track] = _newTrackTime;
	            return true;
            }
        }
	    return false;
    }
    #endregion
    #region Card Slots
    public void SwitchCards(TrackType _track, uint a, uint b)
    {
        // Throws if the track has no selection array yet; GetSelectedCards creates it.
        int temp = mData.mCardsSelected[(int)_track][a];
		mData.mCardsSelected[(int)_track][a] = mData.mCardsSelected[(int)_track][b];
		mData.mCardsSelected[(int)_track][b] = temp;
    }
    public void SelectCard(TrackType _track, int _cardID, uint _pos)
    {
		// Positions from the slot count on are locked slots and are ignored.
		if(_pos >= Instance.TotalUnlockedCardSlots){return;}
		mData.mCardsSelected[(int)_track][_pos] = _cardID;
    }
    public int[] GetSelectedCards(TrackType _track)
    {
		if(!mData.mCardsSelected.ContainsKey((int)_track))
		{
			// Six slots: 0 and 1 hold the basic and straight cards, -2 marks a slot not yet
			// unlocked.
			mData.mCardsSelected[(int)_track] = new int[] {1003, 1002, -2, -2, -2,-2};
			// Marks trailing slots from the end; since every slot already starts at -2 this loop
			// changes nothing.
			for(uint i = 2; i < Instance.TotalUnlockedCardSlots;i++)
			{
				mData.mCardsSelected[(int)_track][mData.mCardsSelected[(int)_track].Length-(i-2)-1] = -2;
			}
		}
		// Slots within the unlocked count that are still -2 become -1, an empty but usable slot.
		for (uint i = 0; i < Instance.TotalUnlockedCardSlots; i++)
		{
				if(mData.mCardsSelected[(int)_track][i] == -2)
				{
					mData.mCardsSelected[(int)_track][i] = -1;
				}
		}
		CardData basicCard = Data.CardsDatabase.Get(1003);
		CardData straightCard = Data.CardsDatabase.Get(1002);
		
		CardData[] unlockedCards = Instance.GetUnlockedCards();
		// Slots 0 and 1 are always overwritten with the highest BasicValue unlocked card of each
		// normal shape, starting from cards 1003 and 1002.
		foreach (CardData data in unlockedCards) 
		{
			if(data.Shape == CardShape.NormalStraight && data.BasicValue > straightCard.BasicValue)
				straightCard = data;
			else if (data.Shape == CardShape.NormalCurve && data.BasicValue > basicCard.BasicValue)
				basicCard = data;
		}
		
		mData.mCardsSelected[(int)_track][0] = basicCard.Id;
		mData.mCardsSelected[(int)_track][1] = straightCard.Id;
        return mData.mCardsSelected[(int)_track];
    }
    #endregion
	public int SavedQualityLevel{
		get { return mData.mSavedQualityLevel; }
	}

	public int CycleQualityLevels()
	{
		int qualityLevelsCount = QualitySettings.names.Length;
		int currentQuality = QualitySettings.GetQualityLevel();
		
		currentQuality ++;
		
		// Wraps to the first quality level after the last.
		if(currentQuality >= qualityLevelsCount)
			currentQuality = 0;
		QualitySettings.SetQualityLevel(currentQuality, true);
		mData.mSavedQualityLevel = currentQuality;
		
		GameCore.SetupQuality();

		return currentQuality;
	}
	
    #region Persistence
	public void InitializeDefaults()
	{
        mData = new GameProgressData();
        mData.mPlayerExp							= 0;
        mData.mTrackBestTimes						= new SerializableDictionary<int, float>();
		//init Tracks
		foreach(TrackData track in TrackDatabase.Tracks)
		{
			// PositiveInfinity as the start value makes any real time beat it in
			// TryNewBestTrackTime.
			mData.mTrackBestTimes.Add((int)track.Type, float.PositiveInfinity);
		}
		mData.mUnlockedCards						= new SerializableDictionary<int, Unlocker>();
		mData.mCardsSelected						= new SerializableDictionary<int , int[]>();
		mData.mSoundEffectsEnabled					= true;
		mData.mMusicEnabled							= true;
		mData.mSoundVolume							= 0.8f;
		mData.mMusicVolume							= 0.8f;
		mData.mNumberOfRalliesRaced							= 0;
		mData.mNumberOfGoldMedalsWon				= 0;
		mData.mNumberOfSilverMedalsWon				= 0;
		mData.mNumberOfBronzeMedalsWon				= 0;
		mData.mTotalKilometers						= 0;
		
		mData.mAchievements							= new SerializableDictionary<int, AchievementInfo>();
		mData.mPerfectTimings						= 0;
		mData.mTutorialProgress						= new TutorialProgress();
		
		mData.mLastLevelEnteringROS					= 1;
		
		mData.mLastLevelEnteringRSS					= 1;
		
		mData.mLastRacePlayed						= 1;
		
		mData.mSavedQualityLevel 					= QualitySettings.GetQualityLevel();
		
        // Runs after mData is assigned, since the unlock manager writes into this manager's data.
        CardUnlockManager.Instance.UnlockInitialCards();    
    }

	/// <summary>
	/// A missing, unreadable or undecryptable file leaves mData null and resets to defaults.
	/// </summary>
	public void Load()
	{
		mData = null;

		//Load Savegame
		LoadData(out mData);

		if (mData == null) 
		{
			InitializeDefaults();
		}

		PlayerName = string.Empty;
	}

	public void Save()
	{
		SaveData(mData);
	}
    #endregion
    #region Save/Load/Delete data

	// returns false if error
	private static bool SaveData(GameProgressData _data) {
		try
		{
			if(_data == null)
			{
				return false;
			}
			
			// Encrypts with a fixed key and IV, so the same data always produces the same bytes.
			byte[] byteData = WriteByteArray(_data, ENCRYPTION_ENABLED);
			
			//There is a possibility that writing the data to the array for example if the device has low memory has failed
			if(byteData == null)
			{
				return false;
			}
			// Overwrites the whole file at once; if this throws the old file may remain or be
			// partial.
			File.WriteAllBytes(Path.Combine(Application.persistentDataPath, FILE_NAME), byteData);

			return true;
		}
		catch (Exception e) 
		{
            string log = "GameProgressManager.SaveData failed: " + e.GetType() + " " + e.Message;
            while (e.InnerException != null) {
                log += ", inner: " + e.InnerException.Message;
                e = e.InnerException;
            }
            Debug.LogError(log);
		}
		return false;
		
	}

	// returns false if no file found
	private static bool LoadData(out GameProgressData _data) {
        _data = null;
		try {
			// ReadAllBytes throws on a missing file rather than returning null, so the first-run
			// case ends up in the catch.
			byte[] byteData = File.ReadAllBytes(Path.Combine(Application.persistentDataPath, FILE_NAME));
			if (byteData == null) {
				return false;
			}
			_data = ReadByteArray(byteData, ENCRYPTION_ENABLED);
			return true;
		} catch (Exception e) {
			string log = "GameProgressManager.SaveData failed: " + e.GetType() + " " + e.Message;
			while (e.InnerException != null) {
				log += ", inner: " + e.InnerException.Message;
				e = e.InnerException;
			}
		}
		return false;
	}
	
	/**
	 * returns converted byte[] of given class saved game data
	 */
	private static byte[] WriteByteArray(GameProgressData _data, bool _encryptionEnabled) {
		try {
			var chainedStreamList = new List<Stream> (2);
            MemoryStream memStream;
            Stream outStream;
			
			//If it is enabled, set up the AES encryptor
			if(_encryptionEnabled)
			{
				AesManaged aesProvider = new AesManaged ();
				aesProvider.Key = AES_KEY;
				aesProvider.IV = AES_IV;
				
				ICryptoTransform encryptor = aesProvider.CreateEncryptor(aesProvider.Key, aesProvider.IV);	
                //Streams need to be closed in reverse order from when they were created, and Flushed (if CryptoStream)
                MemoryStream chainedMemStream = new MemoryStream();
				chainedStreamList.Add(chainedMemStream);
                memStream = chainedMemStream;
                CryptoStream cs = new CryptoStream(chainedMemStream, encryptor, CryptoStreamMode.Write);
				chainedStreamList.Add(cs);
                outStream = cs;
			}
			else
			{
				MemoryStream chainedMemStream = new MemoryStream();
				chainedStreamList.Add(chainedMemStream);
                memStream = chainedMemStream;
                outStream = chainedMemStream;
			}
			
			//Make a new serializer (for parsing the class to binary)
			BinaryFormatter serializer = new BinaryFormatter ();

			//Serialize the class into the appropriate stream (whether CryptoStream encrypted or standard MemoryStream)
			serializer.Serialize (outStream, _data);

			//If it was encrypted, we will still need to flush the remaining blocks from the CryptoStream
			if(_encryptionEnabled)
			{
					((CryptoStream)outStream).FlushFinalBlock ();
			}

			//Persist the serialized, and optionally encrypted, binary data
			byte[] serializedBytes = memStream.ToArray ();
	
				// Closing the CryptoStream first also closes the underlying MemoryStream; ToArray
				// still works after close but is taken before here.
				for (int i = chainedStreamList.Count - 1; i >= 0; i--) {
					chainedStreamList[i].Close();
				}

		   return serializedBytes;
			
		} 
		catch (Exception _exc) 
		{
			string log = "GameProgressManager.WriteByteArray failed: " + _exc.GetType() + " " + _exc.Message;
			while(_exc.InnerException != null) 
			{
				log += ", inner: " + _exc.InnerException.Message;
				_exc = _exc.InnerException;
			}
		}
			
		return null;
	}
	
	private static GameProgressData ReadByteArray(byte[] _loadedData, bool _encryptionEnabled) {
		
		try {	
			
            //Chained streams are closed in reverse order from when they were created
			List<Stream> chainedStreamList = new List<Stream>(2);
			Stream inputStream = null;
			if (_encryptionEnabled) {
				AesManaged aesProvider = new AesManaged();
				aesProvider.Key = AES_KEY;
				aesProvider.IV = AES_IV;
				
				ICryptoTransform decryptor = aesProvider.CreateDecryptor(aesProvider.Key, aesProvider.IV);
				MemoryStream chainedMemStream = new MemoryStream(_loadedData);
				chainedStreamList.Add(chainedMemStream);
                CryptoStream cs = new CryptoStream(chainedMemStream, decryptor, CryptoStreamMode.Read);
				chainedStreamList.Add(cs);
                inputStream = cs;
			} else {
				MemoryStream chainedMemStream = new MemoryStream(_loadedData);
				chainedStreamList.Add(chainedMemStream);
				inputStream = chainedMemStream;
			}
			
			BinaryFormatter deserializer = new BinaryFormatter();
			// The binder restricts which types the file may create, rejecting delegates and types
			// outside this assembly, primitives and generic collections.
			deserializer.Binder = new VersionDeserializationBinder();
			
			GameProgressData data = (GameProgressData)deserializer.Deserialize(inputStream);
			
			for (int i = chainedStreamList.Count - 1; i >= 0; i--) {
				chainedStreamList[i].Close();
			}
			return data;
		} catch (Exception _exc) {
			string log = "GameProgressManager.ReadByteArray failed: " + _exc.GetType() + " " + _exc.Message;
			
			while (_exc.InnerException != null) {
				log += ", inner: " + _exc.InnerException.Message;
				_exc = _exc.InnerException;
			}
		}
		return null;
		
	}
    // Ahora es necesario un Binder para realizar la deserialización correcta cuando se cambia el nombre de la DLL
    private sealed class VersionDeserializationBinder : SerializationBinder {
		public override Type BindToType( string assemblyName, string typeName )
		{
			if ( !string.IsNullOrEmpty( assemblyName ) && !string.IsNullOrEmpty( typeName ) )
			{
				Type typeToDeserialize = null;
				
				string originalAssemblyName = assemblyName;
				
				// Resolves types against the current game assembly first so saves survive an
				// assembly version or name change, then falls back to the recorded name.
				assemblyName = "Assembly-CSharp, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null";
				
				// The following line of code returns the type.
				typeToDeserialize = Type.GetType( String.Format( "{0}, {1}", typeName, assemblyName ) );
				if ( typeToDeserialize == null )
				{
					typeToDeserialize = Type.GetType( String.Format( "{0}, {1}", typeName, originalAssemblyName ) );
				}
				
				if ( typeToDeserialize == null || !IsAllowedType( typeToDeserialize ) )
				{
					throw new SerializationException( "Type not allowed in save data: " + typeName );
				}
				
				return typeToDeserialize;
			}
			
			// Returning null lets the formatter use its default lookup when names are empty.
			return null;
		}

		private static bool IsAllowedType( Type _type )
		{
			if ( _type.IsArray )
			{
				return IsAllowedType( _type.GetElementType() );
			}
			// Checks every generic argument as well, so e.g. a Dictionary<int, SomeOtherType> is
			// refused when SomeOtherType is not allowed.
			if ( _type.IsGenericType && !_type.IsGenericTypeDefinition )
			{
				foreach ( Type argument in _type.GetGenericArguments() )
				{
					if ( !IsAllowedType( argument ) )
					{
						return false;
					}
				}
				_type = _type.GetGenericTypeDefinition();
			}
			if ( typeof(Delegate).IsAssignableFrom( _type ) )
			{
				return false;
			}
			if ( _type.Assembly == typeof(GameProgressData).Assembly )
			{
				return true;
			}
			if ( _type.IsPrimitive || _type.IsEnum || _type == typeof(string) || _type == typeof(decimal) || _type == typeof(DateTime) || _type == typeof(TimeSpan) )
			{
				return true;
			}
			// Only the generic collections from the core library are allowed from outside this
			// assembly.
			return _type.Assembly == typeof(object).Assembly && _type.Namespace == "System.Collections.Generic";
		}

	}
	
	
	#endregion
    
}
