/*
 * Keeps a set of distinct names and, for each language ID, the first name registered under it.
 * Equality against a string tests membership in the name set, so one instance can equal several
 * different strings; against anything else it falls back to reference identity.
 */
using System.Collections;

/// <summary>
/// A name together with the languages it was registered for.
/// </summary>
internal class LocaleNames
{
	/// <summary>
	/// Holds one name per language; a later registration for the same language is ignored.
	/// </summary>
	private Hashtable namesByLanguage = new Hashtable();
	/// <summary>
	/// Used as a set, with each name stored as both key and value.
	/// </summary>
	private Hashtable names = new Hashtable();

	public LocaleNames()
	{
	}

	public LocaleNames(string name)
	{
		this.Register(name, LocaleNames.LanguageID.English_American);
	}

	/// <summary>
	/// Duplicates are skipped silently. Registering a second name under English_American adds that
	/// name to the set but leaves the language entry unchanged.
	/// </summary>
	public void Register(string name, LocaleNames.LanguageID language)
	{
		if (!names.ContainsKey(name))
		{
			names.Add(name, name);
		}
		if (!namesByLanguage.ContainsKey(language))
		{
			namesByLanguage.Add(language, name);
		}
	}

	public bool Contains(string name)
	{
		return names.ContainsKey(name);
	}

	public string[] GetKnownNames()
	{
		string[] result = new string[names.Keys.Count];
		int index = 0;
		foreach (string name in names.Keys)
		{
			result[index++] = name;
		}
		return result;
	}

	/// <summary>
	/// Returns the name of an English locale, or else the first registered name.
	/// </summary>
	public string GetLocalizedName()
	{
		string first = string.Empty;
		// Hashtable key order is unspecified. The fallback is therefore the first name in
		// enumeration order, and if several English languages are registered, whichever is
		// enumerated first wins.
		foreach (LocaleNames.LanguageID language in namesByLanguage.Keys)
		{
			if (first == string.Empty)
			{
				first = (string)namesByLanguage[language];
			}
			if (language == LocaleNames.LanguageID.English_American
				|| language == LocaleNames.LanguageID.English_Australian
				|| language == LocaleNames.LanguageID.English_British
				|| language == LocaleNames.LanguageID.English_Canadian
				|| language == LocaleNames.LanguageID.English_NewZealand)
			{
				return (string)namesByLanguage[language];
			}
		}
		return first;
	}

	public int GetHashCode7()
	{
		return GetHashCode();
	}

	/// <summary>
	/// A null LocaleNames equals only a null string. Otherwise the result is whether the string is
	/// one of the registered names.
	/// </summary>
	public static bool operator ==(LocaleNames localeNames, string name)
	{
		if (localeNames != null)
		{
			return localeNames.Equals(name);
		}
		return name == null;
	}

	public static bool operator ==(string name, LocaleNames localeNames)
	{
		if (localeNames != null)
		{
			return localeNames.Equals(name);
		}
		return name == null;
	}

	/// <summary>
	/// Written as the exact negation of the matching == overload, so the two cannot disagree.
	/// </summary>
	public static bool operator !=(LocaleNames localeNames, string name)
	{
		if (localeNames != null)
		{
			return !localeNames.Equals(name);
		}
		return name != null;
	}

	public static bool operator !=(string name, LocaleNames localeNames)
	{
		if (localeNames != null)
		{
			return !localeNames.Equals(name);
		}
		return name != null;
	}

	public override bool Equals(object obj)
	{
		// A string argument compares by membership, so "a" and "b" both match an instance holding
		// both names.
		string name = obj as string;
		if (name != null)
		{
			return this.Contains(name);
		}
		return object.ReferenceEquals(this, obj);
	}

	internal enum LanguageID : int
	{
		English_American = 1033,
		English_British = 2057,
		English_Australian = 3081,
		English_Canadian = 4105,
		English_NewZealand = 5129,
	}
}
