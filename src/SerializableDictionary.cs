/*
 * Dictionary that writes itself as a flat list of named entries and rebuilds itself by adding them
 * back in order. For two entries it stores ItemCount 2, then Key0, Val0, Key1, Val1.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

[Serializable]
public class SerializableDictionary<TKey, TVal> : Dictionary<TKey, TVal>, ISerializable {
	public SerializableDictionary() {}
	public SerializableDictionary(IDictionary<TKey, TVal> dictionary) : base(dictionary) {}
	public SerializableDictionary(IEqualityComparer<TKey> comparer) : base(comparer) {}
	public SerializableDictionary(int capacity) : base(capacity) {}
	public SerializableDictionary(IDictionary<TKey, TVal> dictionary, IEqualityComparer<TKey> comparer) : base(dictionary, comparer) {}
	public SerializableDictionary(int capacity, IEqualityComparer<TKey> comparer) : base(capacity, comparer) {}
	
	/// <summary>
	/// Entries are restored with Add, so a repeated key in the stored data throws and the whole
	/// load fails.
	/// </summary>
	protected SerializableDictionary(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) {
		int itemCount = info.GetInt32("ItemCount");

		for (int i = 0; i < itemCount; i++) {
			TKey key = (TKey)info.GetValue(String.Format("Key{0}", i), typeof(TKey));
			TVal val = (TVal)info.GetValue(String.Format("Val{0}", i), typeof(TVal));
			
			this.Add(key, val);
		}
	}
	
	public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) {			
		info.AddValue("ItemCount", this.Count);

		// Indices follow the dictionary's enumeration order and run from 0 to Count - 1 with no
		// gaps, matching the reading loop.
		int itemIdx = 0;
		foreach (KeyValuePair<TKey, TVal> kvp in this) {
			info.AddValue(String.Format("Key{0}", itemIdx), kvp.Key, typeof(TKey));
			info.AddValue(String.Format("Val{0}", itemIdx), kvp.Value, typeof(TVal));
			itemIdx++;
		}
	}
}
