/*
 * Holds every persisted progress and settings field and turns them into named BinaryFormatter
 * entries and back through ISerializable. GameProgressManager fills it either in
 * InitializeDefaults or from a decrypted save file, then reads and writes the public fields
 * directly. The dictionaries are SerializableDictionary instances, so each one writes itself entry
 * by entry.
 */
using UnityEngine;
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;


[System.Serializable]
public class GameProgressData : ISerializable {
    
  
	/// <summary>
	/// GameProgressManager.AddExp caps this at the database's MaxExp.
	/// </summary>
	public uint  mPlayerExp;
	
	public SerializableDictionary<int, Unlocker> mUnlockedCards;
	
	/// <summary>
	/// Keyed by TrackType cast to int. Defaults start at PositiveInfinity, so the first finished
	/// time on a track always counts as a new best in TryNewBestTrackTime.
	/// </summary>
	public SerializableDictionary<int, float>	mTrackBestTimes;
	
	/// <summary>
	/// Per track an array of card ids, created on first request by GetSelectedCards. Slots 0 and 1
	/// are overwritten there with the best unlocked curve and straight cards.
	/// </summary>
	public SerializableDictionary<int, int[]> mCardsSelected;
	
	public bool mSoundEffectsEnabled;
	
	public bool mMusicEnabled;
	
	public float mSoundVolume;
	
	public float mMusicVolume;
	
	public int mNumberOfRalliesRaced;
	
	public int mNumberOfGoldMedalsWon;

	public int mNumberOfSilverMedalsWon;
	
	public int mNumberOfBronzeMedalsWon;
	
	public float mTotalKilometers;

	public SerializableDictionary<int, AchievementInfo> mAchievements;
	
	public int mPerfectTimings;
	
	/// <summary>
	/// Logs the current Tutorial Progress
	/// </summary>
	public TutorialProgress mTutorialProgress;

	public int mLastLevelEnteringROS;

	public int mLastLevelEnteringRSS;

	public int mLastRacePlayed;
	
	/// <summary>
	/// Index into QualitySettings.names, advanced and wrapped to 0 by CycleQualityLevels.
	/// </summary>
	public int mSavedQualityLevel;
	
	public GameProgressData() {
		
	}
	
	// ISerializable Constructor
	#region ISerializable Interface
	protected GameProgressData(SerializationInfo info, StreamingContext ctxt) { 
		// BinaryFormatter calls this on load. Every key read here must have been written by
		// GetObjectData, because GetValue throws for an absent key. ReadByteArray catches that and
		// returns null, so Load falls back to defaults.
		mPlayerExp					= (uint)info.GetValue("mPlayerExp", typeof(uint));
		
		mUnlockedCards				= (SerializableDictionary<int,Unlocker>)info.GetValue("mUnlockedCards", typeof(SerializableDictionary<int,Unlocker>));
		
		mTrackBestTimes				= (SerializableDictionary<int,float>)info.GetValue("mTrackBestTimes", typeof(SerializableDictionary<int,float>));
		
		mCardsSelected				= (SerializableDictionary<int, int[]>)info.GetValue("mCardsSelected", typeof(SerializableDictionary<int, int[]>));
		
		mSoundEffectsEnabled		= (bool)info.GetValue("mSoundEffectsEnabled",typeof(bool));
		mMusicEnabled				= (bool)info.GetValue("mMusicEnabled",typeof(bool));
		
		mSoundVolume				= (float)info.GetValue("mSoundVolume",typeof(float));
		mMusicVolume				= (float)info.GetValue("mMusicVolume",typeof(float));
		
		// The stored key is "mNumberOfTimesPlayed", not the field name. It must stay equal to the
		// key written in GetObjectData.
		mNumberOfRalliesRaced		= (int)info.GetValue("mNumberOfTimesPlayed", typeof(int));
		mNumberOfGoldMedalsWon		= (int)info.GetValue("mNumberOfGoldMedalsWon", typeof(int));
		mNumberOfSilverMedalsWon	= (int)info.GetValue("mNumberOfSilverMedalsWon", typeof(int));
		mNumberOfBronzeMedalsWon	= (int)info.GetValue("mNumberOfBronzeMedalsWon", typeof(int));
		
		mTotalKilometers			= (float)info.GetValue("mTotalKilometers", typeof(float));
		
		mAchievements				= (SerializableDictionary<int,AchievementInfo>)info.GetValue("mAchievements", typeof(SerializableDictionary<int,AchievementInfo>));
		
		mPerfectTimings				= (int)info.GetValue("mPerfectTimings",typeof(int));
		
		// TutorialProgress has to be serializable itself and pass the load binder's allowed-type
		// check.
		mTutorialProgress			= (TutorialProgress)info.GetValue("mTutorialProgress",typeof(TutorialProgress));

		mLastLevelEnteringROS		= (int)info.GetValue ("mLastLevelEnteringROS", typeof(int));

		mLastLevelEnteringRSS		= (int)info.GetValue ("mLastLevelEnteringRSS", typeof(int));

		mLastRacePlayed				= (int)info.GetValue ("mLastRacePlayed", typeof(int));
		
		mSavedQualityLevel			= (int)info.GetValue ("mSavedQualityLevel", typeof(int));
    }
    
	/// <summary>
	/// Mirror of the deserializing constructor: a field added or renamed in one place must be
	/// changed in the other too.
	/// </summary>
	public virtual void GetObjectData(SerializationInfo info, StreamingContext ctxt) {
		info.AddValue("mPlayerExp",mPlayerExp);
		
		info.AddValue("mUnlockedCards", mUnlockedCards);
		
		info.AddValue("mTrackBestTimes",mTrackBestTimes);
		
		info.AddValue("mCardsSelected",mCardsSelected);
		
		info.AddValue("mSoundEffectsEnabled",mSoundEffectsEnabled);
		info.AddValue("mMusicEnabled",mMusicEnabled);
		
		info.AddValue("mSoundVolume",mSoundVolume);
		info.AddValue("mMusicVolume",mMusicVolume);
		
		info.AddValue("mNumberOfTimesPlayed",mNumberOfRalliesRaced);
		info.AddValue("mNumberOfGoldMedalsWon",mNumberOfGoldMedalsWon);
		info.AddValue("mNumberOfSilverMedalsWon",mNumberOfSilverMedalsWon);
		info.AddValue("mNumberOfBronzeMedalsWon",mNumberOfBronzeMedalsWon);
		
		info.AddValue("mTotalKilometers",mTotalKilometers);
		
		info.AddValue("mAchievements", mAchievements);
		
		info.AddValue("mPerfectTimings",mPerfectTimings);
		
		info.AddValue("mTutorialProgress", mTutorialProgress);

		info.AddValue("mLastLevelEnteringROS", mLastLevelEnteringROS);

		info.AddValue("mLastLevelEnteringRSS", mLastLevelEnteringRSS);

		info.AddValue("mLastRacePlayed", mLastRacePlayed);
		
		info.AddValue("mSavedQualityLevel", mSavedQualityLevel);
    }
	#endregion
}
