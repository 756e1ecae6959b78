/*
 * Holds one achievement's progress: its type, a completion fraction, and a flag saying it still
 * has to be reported. It serializes these three values by name, storing the type as an int so the
 * deserializing constructor casts it back.
 */
using System;
using System.Runtime.Serialization;

[Serializable]
public class AchievementInfo : ISerializable
{
	public AchievementInfo()
	{
		
	}

	protected AchievementInfo(SerializationInfo info, StreamingContext ctxt)
	{
		Type  		  = (AchievementType)(int) info.GetValue("Type", typeof(int));
		Percentage    = (float)           info.GetValue("Percentage", typeof(float));
		ToBeReported  = (bool)            info.GetValue("ToBeReported", typeof(bool));
	}


	public AchievementType Type { get; set; }
	public bool ToBeReported { get; set; }
	public float Percentage { get; set; }

	public virtual void GetObjectData(SerializationInfo info, StreamingContext ctxt)
	{
		info.AddValue("Type",          (int)Type);
		info.AddValue("Percentage",    Percentage);
		info.AddValue("ToBeReported",  ToBeReported);
	}
}
