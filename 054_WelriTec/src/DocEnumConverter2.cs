/*
 * Converts between names and coded values using string comparison chains, a lazily built index
 * dictionary and static Hashtable pairs. ResolveKeyName walks a fixed chain of equality checks.
 * MapUpperKeyToIndex uppercases its input, finds an integer index in a dictionary cached in
 * LookupTables.aiaf, and switches on that index to pick the string it returns. The alignment pair
 * reads AlignmentByName and AlignmentNames through DictionaryHelper.ujd, passing a fallback value
 * for each lookup. The cached dictionary is shared static state that the first MapUpperKeyToIndex
 * call builds and later calls reuse.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using WelriTec;

internal partial class DocEnumConverter2
{
	private const string UserSuffix = " (user)";

	/// <summary>
	/// Each table field is static readonly, so once assigned the reference cannot change, though
	/// the entries inside the Hashtable still can.
	/// </summary>
	private static readonly Hashtable styleIndexByName;

	private static readonly Hashtable styleNameById;

	private static readonly Hashtable LookupTable03;

	private static readonly Hashtable styleTypeNames;

	private static readonly Hashtable nameAliases;

	private static readonly Hashtable styleKeyNames;

	private static readonly Hashtable subSuperScripts;

	private static readonly Hashtable subSuperScriptNames;

	private static readonly Hashtable FootnotePositionLookup;

	private static readonly Hashtable FootnotePositionReverse;

	private static readonly Hashtable CaseCodeLookup;

	private static readonly Hashtable CaseCodeReverse;

	private static readonly Hashtable FontPitchLookup;

	private static readonly Hashtable FontPitchReverse;

	private static readonly Hashtable LookupTable15;

	private static readonly Hashtable LookupTable16;

	private static readonly Hashtable AlignmentCodeLookup;

	private static readonly Hashtable AlignmentCodeReverse;

	private static readonly Hashtable pageOrientations;

	private static readonly Hashtable pageOrientationNames;

	private static readonly Hashtable LookupTable21;

	private static readonly Hashtable LookupTable22;

	private static readonly Hashtable LookupTable23;

	private static readonly Hashtable LookupTable24;

	private static readonly Hashtable AlignmentByName;

	private static readonly Hashtable AlignmentNames;

	/// <summary>
	/// Returns a string for every input. Null is handled before any comparison; otherwise the first
	/// matching comparison in the chain wins, and an unmatched key falls through to the final
	/// return.
	/// </summary>
	internal static string ResolveKeyName(string name)
	{
		string key = name;
		if (key == null)
		{
			return BookmarkStart.b("", 19);
		}
		if (key == BookmarkStart.b("", 19))
		{
			return BookmarkStart.b("", 19);
		}
		if (key == BookmarkStart.b("", 19))
		{
			return BookmarkStart.b("", 19);
		}
		if (key == BookmarkStart.b("", 19))
		{
			return BookmarkStart.b("", 19);
		}
		if (key == BookmarkStart.b("", 19))
		{
			return BookmarkStart.b("", 19);
		}
		return BookmarkStart.b("", 19);
	}

	/// <summary>
	/// Precondition: name must not be null, because ToUpper is called on it at once and would throw
	/// NullReferenceException. ToUpper uses the current culture, so the key that gets matched can
	/// differ between cultures.
	/// </summary>
	internal static string MapUpperKeyToIndex(string name)
	{
		string key = name.ToUpper();
		// The index dictionary is built only while the shared cache is still null, so later calls
		// reuse it. The capacity of 36 matches the 36 entries added, so the dictionary never
		// resizes while being filled.
		if (LookupTables.aiaf == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(36);
			// Keys must be distinct, since Dictionary.Add throws ArgumentException on a duplicate
			// key, and the cache would then stay null.
			dictionary.Add(BookmarkStart.b("", 19), 0);
			dictionary.Add(BookmarkStart.b("", 19), 1);
			dictionary.Add(BookmarkStart.b("", 19), 2);
			dictionary.Add(BookmarkStart.b("", 19), 3);
			dictionary.Add(BookmarkStart.b("", 19), 4);
			dictionary.Add(BookmarkStart.b("", 19), 5);
			dictionary.Add(BookmarkStart.b("", 19), 6);
			dictionary.Add(BookmarkStart.b("", 19), 7);
			dictionary.Add(BookmarkStart.b("", 19), 8);
			dictionary.Add(BookmarkStart.b("", 19), 9);
			dictionary.Add(BookmarkStart.b("", 19), 10);
			dictionary.Add(BookmarkStart.b("", 19), 11);
			dictionary.Add(BookmarkStart.b("", 19), 12);
			dictionary.Add(BookmarkStart.b("", 19), 13);
			dictionary.Add(BookmarkStart.b("", 19), 14);
			dictionary.Add(BookmarkStart.b("", 19), 15);
			dictionary.Add(BookmarkStart.b("", 19), 16);
			dictionary.Add(BookmarkStart.b("", 19), 17);
			dictionary.Add(BookmarkStart.b("", 19), 18);
			dictionary.Add(BookmarkStart.b("", 19), 19);
			dictionary.Add(BookmarkStart.b("", 19), 20);
			dictionary.Add(BookmarkStart.b("", 19), 21);
			dictionary.Add(BookmarkStart.b("", 19), 22);
			dictionary.Add(BookmarkStart.b("", 19), 23);
			dictionary.Add(BookmarkStart.b("", 19), 24);
			dictionary.Add(BookmarkStart.b("", 19), 25);
			dictionary.Add(BookmarkStart.b("", 19), 26);
			dictionary.Add(BookmarkStart.b("", 19), 27);
			dictionary.Add(BookmarkStart.b("", 19), 28);
			dictionary.Add(BookmarkStart.b("", 19), 29);
			dictionary.Add(BookmarkStart.b("", 19), 30);
			dictionary.Add(BookmarkStart.b("", 19), 31);
			dictionary.Add(BookmarkStart.b("", 19), 32);
			dictionary.Add(BookmarkStart.b("", 19), 33);
			dictionary.Add(BookmarkStart.b("", 19), 34);
			dictionary.Add(BookmarkStart.b("", 19), 35);
			// The table is stored in the cache only after every Add call has succeeded, so this
			// path never stores a partly filled dictionary.
			LookupTables.aiaf = dictionary;
		}
		int value;
		// A key missing from the dictionary returns the fallback string without reaching the
		// switch.
		if (!LookupTables.aiaf.TryGetValue(key, out value))
		{
			return BookmarkStart.b("", 19);
		}
		// Each stored index selects one case; for example, a key added with value 3 returns the
		// string from case 3.
		switch (value)
		{
		case 0:
			return BookmarkStart.b("", 19);
		case 1:
			return BookmarkStart.b("", 19);
		case 2:
			return BookmarkStart.b("", 19);
		case 3:
			return BookmarkStart.b("", 19);
		case 4:
			return BookmarkStart.b("", 19);
		case 5:
			return BookmarkStart.b("", 19);
		case 6:
			return BookmarkStart.b("", 19);
		case 7:
			return BookmarkStart.b("", 19);
		case 8:
			return BookmarkStart.b("", 19);
		case 9:
			return BookmarkStart.b("", 19);
		case 10:
			return BookmarkStart.b("", 19);
		case 11:
			return BookmarkStart.b("", 19);
		case 12:
			return BookmarkStart.b("", 19);
		case 13:
			return BookmarkStart.b("", 19);
		case 14:
			return BookmarkStart.b("", 19);
		case 15:
			return BookmarkStart.b("", 19);
		case 16:
			return BookmarkStart.b("", 19);
		case 17:
			return BookmarkStart.b("", 19);
		case 18:
			return BookmarkStart.b("", 19);
		case 19:
			return BookmarkStart.b("", 19);
		case 20:
			return BookmarkStart.b("", 19);
		case 21:
			return BookmarkStart.b("", 19);
		case 22:
			return BookmarkStart.b("", 19);
		case 23:
			return BookmarkStart.b("", 19);
		case 24:
			return BookmarkStart.b("", 19);
		case 25:
			return BookmarkStart.b("", 19);
		case 26:
			return BookmarkStart.b("", 19);
		case 27:
			return BookmarkStart.b("", 19);
		case 28:
			return BookmarkStart.b("", 19);
		case 29:
			return BookmarkStart.b("", 19);
		case 30:
			return BookmarkStart.b("", 19);
		case 31:
			return BookmarkStart.b("", 19);
		case 32:
			return BookmarkStart.b("", 19);
		case 33:
			return BookmarkStart.b("", 19);
		case 34:
			return BookmarkStart.b("", 19);
		case 35:
			return BookmarkStart.b("", 19);
		}
		// Reached only for an index outside 0 to 35, which the dictionary built above never holds;
		// the compiler still requires a return on this path.
		return BookmarkStart.b("", 19);
	}

	internal static ColorKind2 GetAlignmentByName(string name)
	{
		// ShapeVerticalAlignment.None is passed as the fallback for a missing name. The result is
		// cast to ColorKind2, so stored values and the fallback must unbox to that type, or the
		// cast throws InvalidCastException.
		return (ColorKind2)DictionaryHelper.ujd(AlignmentByName, name, ShapeVerticalAlignment.None);
	}

	internal static string GetAlignmentName(ColorKind2 value)
	{
		// Reverse of GetAlignmentByName: the enum value is boxed as the key, and the result is
		// cast to string, so any stored value must be a string or null.
		return (string)DictionaryHelper.ujd(AlignmentNames, value, BookmarkStart.b("", 15));
	}
}
