/*
 * Maps between strings and ObjectKind2 values in both directions, using two hashtables that the
 * static constructor fills once from one list of pairs. Each lookup passes its table, the key, and
 * either ObjectKind2.None or string.Empty to DictionaryHelper.ujd.
 */
using System.Collections;
using WelriTec;
using WelriTec.Documents;

internal class EnumNameMap
{
    private static readonly System.Collections.Hashtable nameToKind;
    private static readonly System.Collections.Hashtable kindToName;

    internal static ObjectKind2 KindFromName(string A_0)
    {
        return ((ObjectKind2)DictionaryHelper.ujd(nameToKind, A_0, ObjectKind2.None));
    }

    internal static string NameFromKind(ObjectKind2 A_0)
    {
        return ((string)DictionaryHelper.ujd(kindToName, A_0, string.Empty));
    }

    static EnumNameMap()
    {
        int key = 7;
        nameToKind = new System.Collections.Hashtable();
        kindToName = new System.Collections.Hashtable();
        object[] pairs;
        // Pairs alternate a string from BookmarkStart.b with its kind: four pairs, for Standard,
        // None, Extended and Custom.
        pairs = new object[8] { BookmarkStart.b("", key), ObjectKind2.Standard, BookmarkStart.b("", key), ObjectKind2.None, BookmarkStart.b("", key), ObjectKind2.Extended, BookmarkStart.b("", key), ObjectKind2.Custom };
        DictionaryHelper.ujc(pairs, nameToKind, kindToName);
    }
}
