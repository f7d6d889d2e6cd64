/// <summary>
/// Keeps three pairs of static hashtables that tie strings to the list alignment, follow character
/// and list levels enum members, one table for each direction. The static constructor runs before
/// any accessor and fills each pair from one six-slot array handed to DictionaryHelper.ᜁ together
/// with both tables. Each accessor passes one table, its argument and a third value to
/// DictionaryHelper.ᜀ, then casts the result to the enum or to string.
/// </summary>
internal class ListEnumMaps
{
	/// <summary>
	/// Filled together with nameByAlignment from the same array, so the two tables are built from
	/// the same three entries.
	/// </summary>
	private static System.Collections.Hashtable alignmentByName;

	private static System.Collections.Hashtable nameByAlignment;

	private static System.Collections.Hashtable followByName;

	private static System.Collections.Hashtable nameByFollow;

	private static System.Collections.Hashtable levelsByName;

	private static System.Collections.Hashtable nameByLevels;

	internal static WelriTec.Documents.ListNumberAlignment AlignmentFromName(string name)
	{
		// Left is the third argument here; the cast needs whatever comes back to be a
		// ListNumberAlignment.
		return (WelriTec.Documents.ListNumberAlignment)DictionaryHelper.ᜀ(alignmentByName, name, WelriTec.Documents.ListNumberAlignment.Left);
	}

	internal static string AlignmentToName(WelriTec.Documents.ListNumberAlignment alignment)
	{
		// The string cast needs the returned object to be a string or null.
		return (string)DictionaryHelper.ᜀ(nameByAlignment, alignment, "");
	}

	internal static WelriTec.Documents.FollowCharacterType FollowFromName(string name)
	{
		return (WelriTec.Documents.FollowCharacterType)DictionaryHelper.ᜀ(followByName, name, WelriTec.Documents.FollowCharacterType.Tab);
	}

	internal static string FollowToName(WelriTec.Documents.FollowCharacterType follow)
	{
		return (string)DictionaryHelper.ᜀ(nameByFollow, follow, "");
	}

	internal static WelriTec.Documents.ListLevelsType LevelsFromName(string name)
	{
		// HybridMultiLevel is the third argument for level names, where the alignment lookup uses
		// Left and the follow lookup uses Tab.
		return (WelriTec.Documents.ListLevelsType)DictionaryHelper.ᜀ(levelsByName, name, WelriTec.Documents.ListLevelsType.HybridMultiLevel);
	}

	internal static string LevelsToName(WelriTec.Documents.ListLevelsType levels)
	{
		return (string)DictionaryHelper.ᜀ(nameByLevels, levels, "");
	}

	static ListEnumMaps()
	{
		// Every ColumnCollection.b call below receives this same key, 10.
		int key = 10;
		alignmentByName = new System.Collections.Hashtable();
		nameByAlignment = new System.Collections.Hashtable();
		followByName = new System.Collections.Hashtable();
		nameByFollow = new System.Collections.Hashtable();
		levelsByName = new System.Collections.Hashtable();
		// All six tables must exist before the ᜁ calls below receive them.
		nameByLevels = new System.Collections.Hashtable();

		// Even slots hold ColumnCollection.b results and each odd slot holds an enum member,
		// giving three entries per array.
		object[] levels = new object[6];
		levels[0] = WelriTec.Collections.ColumnCollection.b("", key);
		levels[1] = WelriTec.Documents.ListLevelsType.SingleLevel;
		levels[2] = WelriTec.Collections.ColumnCollection.b("", key);
		levels[3] = WelriTec.Documents.ListLevelsType.MultiLevel;
		levels[4] = WelriTec.Collections.ColumnCollection.b("", key);
		levels[5] = WelriTec.Documents.ListLevelsType.HybridMultiLevel;
		// Passing both tables of a pair in one call builds the name-keyed and enum-keyed tables
		// from the same array.
		DictionaryHelper.ᜁ(levels, levelsByName, nameByLevels);

		object[] follows = new object[6];
		follows[0] = WelriTec.Collections.ColumnCollection.b("", key);
		follows[1] = WelriTec.Documents.FollowCharacterType.Tab;
		follows[2] = WelriTec.Collections.ColumnCollection.b("", key);
		follows[3] = WelriTec.Documents.FollowCharacterType.Space;
		follows[4] = WelriTec.Collections.ColumnCollection.b("", key);
		follows[5] = WelriTec.Documents.FollowCharacterType.Nothing;
		DictionaryHelper.ᜁ(follows, followByName, nameByFollow);

		object[] alignments = new object[6];
		alignments[0] = WelriTec.Collections.ColumnCollection.b("", key);
		alignments[1] = WelriTec.Documents.ListNumberAlignment.Left;
		alignments[2] = WelriTec.Collections.ColumnCollection.b("", key);
		alignments[3] = WelriTec.Documents.ListNumberAlignment.Center;
		alignments[4] = WelriTec.Collections.ColumnCollection.b("", key);
		alignments[5] = WelriTec.Documents.ListNumberAlignment.Right;
		DictionaryHelper.ᜁ(alignments, alignmentByName, nameByAlignment);
	}
}
