using System.Collections;
using WelriTec.Documents;

internal class FormatMappings
{
	#region ListNumberAlignment
	private static Hashtable listNumberAlignmentMapping;
	private static Hashtable listNumberAlignmentMappingReverse;

	internal static ListNumberAlignment ParseAlignment(string alignment)
	{
		return (ListNumberAlignment)DictionaryHelper.GetValue(listNumberAlignmentMapping, alignment, ListNumberAlignment.Left);
	}

	internal static string FormatAlignment(ListNumberAlignment alignment)
	{
		return (string)DictionaryHelper.GetValue(listNumberAlignmentMappingReverse, alignment, "");
	}

	#endregion

	#region FollowCharacter
	private static Hashtable followCharacterMapping;
	private static Hashtable followCharacterMappingReverse;

	internal static FollowCharacterType ParseFollowCharacter(string followCharacter)
	{
		return (FollowCharacterType)DictionaryHelper.GetValue(followCharacterMapping, followCharacter, FollowCharacterType.Tab);
	}

	internal static string FormatFollowCharacter(FollowCharacterType followCharacter)
	{
		return (string)DictionaryHelper.GetValue(followCharacterMappingReverse, followCharacter, "");
	}
	#endregion

#if FORMATMAPPINGS_ENTRYKIND_UNUSED // ParseKind/FormatKind are named only by ListStyleReader.2, which is out of the build
	#region EntryKind
	private static Hashtable entryKindMapping;
	private static Hashtable entryKindMappingReverse;

	internal static EntryKind ParseKind(string text)
	{
		return (EntryKind)DictionaryHelper.GetValue(entryKindMapping, text, EntryKind.Bottom);
	}

	internal static string FormatKind(EntryKind kind)
	{
		return (string)DictionaryHelper.GetValue(entryKindMappingReverse, kind, "");
	}
	#endregion
#endif

	#region Static members
	static FormatMappings()
	{
		listNumberAlignmentMapping = new Hashtable();
		listNumberAlignmentMappingReverse = new Hashtable();
		followCharacterMapping = new Hashtable();
		followCharacterMappingReverse = new Hashtable();
#if FORMATMAPPINGS_ENTRYKIND_UNUSED
		entryKindMapping = new Hashtable();
		entryKindMappingReverse = new Hashtable();

		// EntryKind
		DictionaryHelper.InitMapping(
			new object[] { "1001", EntryKind.Top, "1002", EntryKind.Center, "1003", EntryKind.Bottom },
			entryKindMapping, entryKindMappingReverse
		);
#endif

		// FollowCharacterType
		DictionaryHelper.InitMapping(
			new object[] { "Bullet Number", FollowCharacterType.Tab, "space", FollowCharacterType.Space, "nothing", FollowCharacterType.Nothing },
			followCharacterMapping, followCharacterMappingReverse
		);

		// ListNumberAlignment
		DictionaryHelper.InitMapping(
			new object[] { "left", ListNumberAlignment.Left, "center", ListNumberAlignment.Center, "right", ListNumberAlignment.Right },
			listNumberAlignmentMapping, listNumberAlignmentMappingReverse
		);
	}
	#endregion

	public FormatMappings()
	{
	}
}
