/*
 * Stores a font's family, subfamily, full and PostScript names, each keyed by language id, and
 * looks them up with a preference for US English. Name ids outside these four are ignored when set
 * and return nothing when read.
 */
using System;
using System.Collections;
using LanvoDex.General.Paper.Drawing.Fonts.TrueType;

internal class FontNameTable2
{
	private readonly Hashtable familyNames = new Hashtable();

	private readonly Hashtable fullNames = new Hashtable();

	private readonly Hashtable postScriptNames = new Hashtable();

	private readonly Hashtable subFamilyNames = new Hashtable();

	internal void SetName(NameString nameId, int languageId, string text)
	{
		// Empty text is dropped, and a later name for the same language overwrites the earlier
		// one.
		if (!GeneralUtils.HasText(text))
		{
			return;
		}

		Hashtable hashtable = GetTable(nameId);

		if (hashtable == null)
		{
			return;
		}

		hashtable[languageId] = text;
	}

	/// <summary>
	/// Same lookup as FindName, but throws an exception instead of returning null.
	/// </summary>
	internal string GetName(NameString nameId)
	{
		string text = FindName(nameId);

		if (text == null)
		{
			throw new InvalidOperationException("Font Missing : ");
		}

		return text;
	}

	internal string FindName(NameString nameId)
	{
		Hashtable hashtable = GetTable(nameId);

		if (hashtable == null)
		{
			return null;
		}

		if (hashtable.Count <= 0)
		{
			return null;
		}

		// Tries language id 1033 (US English) first.
		string text = (string)hashtable[1033];

		if (text != null)
		{
			return text;
		}

		// Otherwise takes whichever value Hashtable enumeration yields first. That order is not
		// defined, so the result can differ between tables with the same contents.
		text = (string)GetFirstValue(hashtable);

		if (text != null)
		{
			return text;
		}

		return null;
	}

	/// <summary>
	/// Returns the stored names in Hashtable order, or an empty array for an unsupported name id.
	/// </summary>
	internal string[] GetAllNames(NameString nameId)
	{
		Hashtable hashtable = GetTable(nameId);

		if (hashtable == null)
		{
			return new string[0];
		}

		string[] array = new string[hashtable.Count];

		int num = 0;

		foreach (string text in hashtable.Values)
		{
			array[num] = text;
			num++;
		}

		return array;
	}

	private Hashtable GetTable(NameString nameId)
	{
		switch (nameId)
		{
		case NameString.SubFamilyName:
			return subFamilyNames;
		case NameString.FullFontName:
			return fullNames;
		case NameString.PostSciptName:
			return postScriptNames;
		case NameString.FamilyName:
			return familyNames;
		default:
			return null;
		}
	}

	private static object GetFirstValue(Hashtable table)
	{
		foreach (var value in table.Values)
		{
			return value;
		}

		return null;
	}
}
