using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Localised texts, read once from the table Resources/Loca (TAG=text lines). A tag without a text
/// answers itself.
/// </summary>
public static class Loca
{
	private static Dictionary<string, string> sTexts;

	public static string Language
	{
		get { return "en"; }
	}

	public static string Get(string _tag)
	{
		if (sTexts == null)
		{
			sTexts = new Dictionary<string, string>();
			TextAsset table = (TextAsset)Resources.Load("Loca", typeof(TextAsset));
			foreach (string line in table.text.Split('\n'))
			{
				int split = line.IndexOf('=');
				if (split > 0)
				{
					sTexts[line.Substring(0, split).Trim()] = line.Substring(split + 1).TrimEnd('\r').Replace("\\n", "\n");
				}
			}
		}
		string text;
		return _tag != null && sTexts.TryGetValue(_tag, out text) ? text : _tag;
	}

	/// <summary>
	/// The audio item of a voice pacenote in the current language, e.g. voice_3 -> voice_3_en.
	/// </summary>
	public static string GetSound(string _tag)
	{
		return _tag + "_" + Language;
	}
}
