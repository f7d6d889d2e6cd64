/*
 * Keeps a set of names, each optionally tied to one English language ID, and answers membership
 * and localized-name queries. Comparing a table with a string through ==, != or Equals tests
 * whether that string is one of its names.
 */
using System;
using System.Collections;

internal class StringTable
{
	internal enum LanguageID
	{
		English_American = 1033,
		English_British = 2057,
		English_Australian = 3081,
		English_Canadian = 4105,
		English_NewZealand = 5129
	}

	private Hashtable namesByLanguage = new Hashtable();

	private Hashtable names = new Hashtable();

	public StringTable()
	{
	}

	public StringTable(string name)
	{
		Register(name, LanguageID.English_American);
	}

	/// <summary>
	/// A repeated name is not added again, and a language keeps its first name. For example,
	/// Register("A", British) then Register("B", British) gives names {A, B} with British still
	/// mapped to A.
	/// </summary>
	public void Register(string name, LanguageID language)
	{
		if (!names.ContainsKey(name))
		{
			names.Add(name, name);
		}
		if (namesByLanguage.ContainsKey(language))
		{
			return;
		}
		namesByLanguage.Add(language, name);
	}

	public bool ContainsName(string name)
	{
		return names.ContainsKey(name);
	}

	public string[] GetNames()
	{
		string[] array = new string[names.Keys.Count];
		int num = 0;
		foreach (string key in names.Keys)
		{
			array[num++] = key;
		}
		return array;
	}

	/// <summary>
	/// Every named language returns at once, so the result is the name of whichever named key the
	/// Hashtable enumerates first. A key outside the five values is skipped, but the first one seen
	/// is kept as the fallback. An empty table gives string.Empty.
	/// </summary>
	public string GetLocalizedName()
	{
		string result = string.Empty;
		foreach (LanguageID key in namesByLanguage.Keys)
		{
			if (result == string.Empty)
			{
				result = (string)namesByLanguage[key];
			}
			if (key == LanguageID.English_American)
			{
				return (string)namesByLanguage[key];
			}
			if (key == LanguageID.English_NewZealand)
			{
				return (string)namesByLanguage[key];
			}
			else if (key == LanguageID.English_Australian)
			{
				return (string)namesByLanguage[key];
			}
			else if (key == LanguageID.English_British)
			{
				return (string)namesByLanguage[key];
			}
			else if (key == LanguageID.English_Canadian)
			{
				return (string)namesByLanguage[key];
			}
		}
		return result;
	}

	public int GetHashCode2()
	{
		return GetHashCode();
	}

	public static bool operator ==(StringTable table, string name)
	{
		// A null table equals only a null string.
		if ((object)table != null)
		{
			return table.Equals(name);
		}
		return name == null;
	}

	public static bool operator ==(string name, StringTable table)
	{
		if ((object)table != null)
		{
			return table.Equals(name);
		}
		return name == null;
	}

	public static bool operator !=(StringTable table, string name)
	{
		if ((object)table != null)
		{
			return !table.Equals(name);
		}
		return name != null;
	}

	public static bool operator !=(string name, StringTable table)
	{
		if ((object)table != null)
		{
			return !table.Equals(name);
		}
		return name != null;
	}

	public override bool Equals(object obj)
	{
		if (obj is string)
		{
			return ContainsName((string)obj);
		}
		// For any non-string argument this is reference identity.
		return ReferenceEquals(this, obj);
	}
}
