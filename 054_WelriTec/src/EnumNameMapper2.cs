/*
 * Converts between enum values and their string names for document protection, character spacing,
 * zoom, auto-format document type, proof state and document view. The static constructor builds
 * arrays of alternating name and value entries and hands each one to CollectionUtil.uhh together
 * with a by-name table and a names table. Each Parse method then looks up its by-name table and
 * each Format method its names table through CollectionUtil.uhi, passing a fallback-like third
 * argument. Proof state and view type use direct comparisons instead of tables. The runtime runs
 * the static constructor before any member is used, so the tables are filled before the first
 * lookup.
 */
using System.Collections;
using WelriTec;

internal class EnumNameMapper2
{
    /// <summary>
    /// Each enum has two tables: the ByName one is read by its Parse method and the Names one by
    /// its Format method. Only the static constructor writes to them.
    /// </summary>
    private static Hashtable protectionTypeByName = new Hashtable();
    private static Hashtable protectionTypeNames = new Hashtable();
    private static Hashtable characterSpacingByName = new Hashtable();
    private static Hashtable characterSpacingNames = new Hashtable();
    private static Hashtable zoomTypeByName = new Hashtable();
    private static Hashtable zoomTypeNames = new Hashtable();
    private static Hashtable breakKindByName = new Hashtable();
    private static Hashtable breakKindNames = new Hashtable();

    static EnumNameMapper2()
    {
        // Entries alternate name then value, so the array length is twice the number of mappings:
        // 8 entries here for four zoom types. Keep the count even and the order name-first.
        object[] zoomTypes = new object[]
        {
            BookmarkStart.b("", 1), ZoomType.None,
            BookmarkStart.b("", 1), ZoomType.FullPage,
            BookmarkStart.b("", 1), ZoomType.PageWidth,
            BookmarkStart.b("", 1), ZoomType.TextFit
        };
        // The two tables passed here are the ones ParseZoomType and FormatZoomType read later.
        CollectionUtil.uhh(zoomTypes, zoomTypeByName, zoomTypeNames);

        // AutoFormatDocumentType.Normal has no entry here. ParseBreakKind passes it as its third
        // argument instead.
        object[] breakKinds = new object[]
        {
            BookmarkStart.b("", 1), WelriTec.Documents.Convertors.AutoFormatDocumentType.Letter,
            BookmarkStart.b("", 1), WelriTec.Documents.Convertors.AutoFormatDocumentType.Email
        };
        CollectionUtil.uhh(breakKinds, breakKindByName, breakKindNames);

        object[] characterSpacings = new object[]
        {
            BookmarkStart.b("", 1), CharacterSpacing.compressPunctuation,
            BookmarkStart.b("", 1), CharacterSpacing.compressPunctuationAndJapaneseKana,
            BookmarkStart.b("", 1), CharacterSpacing.doNotCompress
        };
        CollectionUtil.uhh(characterSpacings, characterSpacingByName, characterSpacingNames);

        object[] protectionTypes = new object[]
        {
            BookmarkStart.b("", 1), ProtectionType.AllowOnlyRevisions,
            BookmarkStart.b("", 1), ProtectionType.AllowOnlyComments,
            BookmarkStart.b("", 1), ProtectionType.AllowOnlyFormFields,
            BookmarkStart.b("", 1), ProtectionType.AllowOnlyReading,
            BookmarkStart.b("", 1), ProtectionType.NoProtection
        };
        CollectionUtil.uhh(protectionTypes, protectionTypeByName, protectionTypeNames);
    }

    internal static ProtectionType ParseProtectionType(string name)
    {
        // The lookup returns an object that is unboxed to ProtectionType. Unboxing throws
        // InvalidCastException if the stored value is a boxed value of a different enum type, so
        // this table must hold only ProtectionType values.
        return (ProtectionType)CollectionUtil.uhi(protectionTypeByName, name, ProtectionType.NoProtection);
    }

    internal static string FormatProtectionType(ProtectionType value)
    {
        // The result is cast to string, so whatever the lookup yields must be a string or null.
        // That is why every Format method passes a string as the third argument.
        return (string)CollectionUtil.uhi(protectionTypeNames, value, BookmarkStart.b("", 1));
    }

    internal static CharacterSpacing ParseCharacterSpacing(string name)
    {
        return (CharacterSpacing)CollectionUtil.uhi(characterSpacingByName, name, CharacterSpacing.doNotCompress);
    }

    internal static string FormatCharacterSpacing(CharacterSpacing value)
    {
        return (string)CollectionUtil.uhi(characterSpacingNames, value, BookmarkStart.b("", 19));
    }

    internal static ProofState ParseToggleState(string name)
    {
        // Only a name equal to this single comparison string gives Clean. Null, empty or any other
        // text gives None.
        if (name != null && name == BookmarkStart.b("", 5))
        {
            return ProofState.Clean;
        }
        return ProofState.None;
    }

    internal static string FormatToggleState(ProofState value)
    {
        // Clean is the only ProofState that gets a name. Every other value formats as the empty
        // string.
        if (value == ProofState.Clean)
        {
            return BookmarkStart.b("", 19);
        }
        return "";
    }

    internal static DocumentViewType ParseDocumentViewType(string name)
    {
        if (name == null)
        {
            // A null name gets the same PrintLayout result as an unmatched name at the end of the
            // method.
            return DocumentViewType.PrintLayout;
        }
        if (name == BookmarkStart.b("", 3))
        {
            return DocumentViewType.NormalLayout;
        }
        if (name == BookmarkStart.b("", 3))
        {
            return DocumentViewType.PrintLayout;
        }
        if (name == BookmarkStart.b("", 3))
        {
            return DocumentViewType.OutlineLayout;
        }
        if (name == BookmarkStart.b("", 3))
        {
            return DocumentViewType.OutlineLayout;
        }
        if (name == BookmarkStart.b("", 3))
        {
            return DocumentViewType.WebLayout;
        }
        return DocumentViewType.PrintLayout;
    }

    internal static string FormatDocumentViewType(DocumentViewType value)
    {
        // Every case, including default, returns a string from the same helper call, so an unknown
        // value still yields a string rather than throwing.
        switch (value)
        {
            case DocumentViewType.PrintLayout:
                return BookmarkStart.b("", 2);
            case DocumentViewType.OutlineLayout:
                return BookmarkStart.b("", 2);
            case DocumentViewType.NormalLayout:
                return BookmarkStart.b("", 2);
            case DocumentViewType.WebLayout:
                return BookmarkStart.b("", 2);
            default:
                return BookmarkStart.b("", 2);
        }
    }

    internal static ZoomType ParseZoomType(string name)
    {
        return (ZoomType)CollectionUtil.uhi(zoomTypeByName, name, ZoomType.None);
    }

    internal static string FormatZoomType(ZoomType value)
    {
        return (string)CollectionUtil.uhi(zoomTypeNames, value, BookmarkStart.b("", 13));
    }

    internal static WelriTec.Documents.Convertors.AutoFormatDocumentType ParseBreakKind(string name)
    {
        // An unmatched name is looked up with Normal as the third argument. Normal has no table
        // entry of its own.
        return (WelriTec.Documents.Convertors.AutoFormatDocumentType)CollectionUtil.uhi(breakKindByName, name, WelriTec.Documents.Convertors.AutoFormatDocumentType.Normal);
    }

    internal static string FormatBreakKind(WelriTec.Documents.Convertors.AutoFormatDocumentType value)
    {
        // The third argument here is the empty string, unlike the other Format methods, which pass
        // a helper-produced string.
        return (string)CollectionUtil.uhi(breakKindNames, value, "");
    }
}
