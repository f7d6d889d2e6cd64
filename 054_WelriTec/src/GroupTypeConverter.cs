using System.Collections;
using WelriTec;
using WelriTec.Converters.Sgml;

/// <summary>
///     Converts between group type names and their values.
/// </summary>
internal class GroupTypeConverter
{
    private static readonly Hashtable NameToType;
    private static readonly Hashtable TypeToName;

    static GroupTypeConverter()
    {
        NameToType = new Hashtable();
        TypeToName = new Hashtable();
        object[] pairs = new object[8];
        pairs[0] = BookmarkStart.b("", 16);
        pairs[1] = GroupType.And;
        pairs[2] = BookmarkStart.b("", 16);
        pairs[3] = GroupType.None;
        pairs[4] = BookmarkStart.b("", 16);
        pairs[5] = GroupType.Or;
        pairs[6] = BookmarkStart.b("", 16);
        pairs[7] = GroupType.Sequence;
        DictionaryHelper.FillMaps(pairs, NameToType, TypeToName);
    }

    /// <summary>
    ///     Returns the group type for a name, or <see cref="GroupType.None"/> when it is unknown.
    /// </summary>
    internal static GroupType ParseGroupType(string name)
    {
        return (GroupType)DictionaryHelper.GetValueOrDefault(NameToType, name, GroupType.None);
    }

    /// <summary>
    ///     Returns the name of a group type, or an empty string when it is unknown.
    /// </summary>
    internal static string GetGroupName(GroupType type)
    {
        return (string)DictionaryHelper.GetValueOrDefault(TypeToName, type, string.Empty);
    }
}
