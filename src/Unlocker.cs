/*
 * Unlock flag for one card id, kept as a value in the save data's card dictionary and serialized
 * as two named entries.
 */
using UnityEngine;
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;

[Serializable]		
public class Unlocker : ISerializable{
	public Unlocker(int _uniqueId){
		UniqueId = _uniqueId;
		Unlocked = false;
	}
	public Unlocker(int _uniqueId, bool _unlocked){
		UniqueId = _uniqueId;
		Unlocked = _unlocked;
	}
	#region ISerializable needs to be implemented

	protected Unlocker() { }

	protected Unlocker(SerializationInfo info, StreamingContext ctxt) { 
		UniqueId	= (int)info.GetValue("UniqueId", typeof(int));
		Unlocked	= (bool)info.GetValue("Unlocked", typeof(bool));
	}
	/// <summary>
	/// Only the constructors assign the id, so it keeps matching the dictionary key it was stored
	/// under.
	/// </summary>
	public int UniqueId{get;private set;}
	public bool Unlocked{get;set;}
	
	public virtual void GetObjectData(SerializationInfo info, StreamingContext ctxt) {
		info.AddValue("UniqueId", UniqueId);
		info.AddValue("Unlocked", Unlocked);
	}
    #endregion
}
