/*
 * Keeps the names of one culture in two Hashtables. One maps a LanguageID to the first name
 * registered for it. The other is a set of every distinct name. Lookups, the == and != operators
 * and Equals all come down to testing whether a string is in that name set.
 */
using System;
using System.Collections;

internal class CultureNameTable
{
	/// <summary>
	/// Maps each LanguageID to one name. Later registrations for the same language are ignored.
	/// </summary>
	private Hashtable namesByLanguage = new Hashtable();

	/// <summary>
	/// Used as a set: each key is stored with itself as the value.
	/// </summary>
	private Hashtable names = new Hashtable();

	internal enum LanguageID
	{
		English_American = 1033,
		English_British = 2057,
		English_Australian = 3081,
		English_Canadian = 4105,
		English_NewZealand = 5129
	}

	public CultureNameTable()
	{
	}

	public CultureNameTable(string name)
	{
		// Registers the given name under English_American.
		Register(name, CultureNameTable.LanguageID.English_American);
	}

	/// <summary>
	/// Duplicate language IDs and duplicate names are skipped rather than thrown, so the first name
	/// given for a language wins.
	/// </summary>
	public void Register(string name, CultureNameTable.LanguageID language)
	{
		if (!namesByLanguage.ContainsKey(language))
		{
			namesByLanguage.Add(language, name);
		}
		if (!names.ContainsKey(name))
		{
			names.Add(name, name);
		}
	}

	public bool Contains(string name)
	{
		return names.ContainsKey(name);
	}

	public string[] GetAllNames()
	{
		// Sized from the key count, so every slot is filled by the loop below. The order follows
		// Hashtable enumeration, which is not defined.
		string[] array = new string[names.Keys.Count];
		int num = 0;
		foreach (string key in names.Keys)
		{
			array[num++] = key;
		}
		return array;
	}

	/// <summary>
	/// Returns the name of the first key, in enumeration order, that is one of the five listed IDs.
	/// If none matches, it returns the first name seen, or the empty string when nothing is
	/// registered.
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
			if (key == LanguageID.English_American || key == LanguageID.English_Australian || key == LanguageID.English_British || key == LanguageID.English_Canadian || key == LanguageID.English_NewZealand)
			{
				return (string)namesByLanguage[key];
			}
		}
		return result;
	}

	public override int GetHashCode()
	{
		return base.GetHashCode();
	}

	/// <summary>
	/// Comparing a table with a string tests whether the string is a registered name. A null table
	/// equals only a null string.
	/// </summary>
	public static bool operator ==(CultureNameTable table, string name)
	{
		if ((object)table != null)
		{
			return table.Equals(name);
		}
		if ((object)name != null)
		{
			return false;
		}
		return true;
	}

	public static bool operator ==(string name, CultureNameTable table)
	{
		if ((object)table != null)
		{
			return table.Equals(name);
		}
		if ((object)name != null)
		{
			return false;
		}
		return true;
	}

	public static bool operator !=(CultureNameTable table, string name)
	{
		if ((object)table != null)
		{
			return !table.Equals(name);
		}
		if ((object)name != null)
		{
			return true;
		}
		return false;
	}

	public static bool operator !=(string name, CultureNameTable table)
	{
		if ((object)table != null)
		{
			return !table.Equals(name);
		}
		if ((object)name != null)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// A string argument becomes a membership test. A null or any other object falls back to
	/// reference identity, so Equals(null) is false.
	/// </summary>
	public override bool Equals(object obj)
	{
		if (obj is string name)
		{
			return this.Contains(name);
		}
		return object.ReferenceEquals(this, obj);
	}
}
