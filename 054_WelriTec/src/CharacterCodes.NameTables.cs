/*
 * Builds thirteen pairs of Hashtable lookup tables when the CharacterCodes type is first
 * initialized, from literal object arrays that pair a key with a value. All twenty-six tables are
 * created empty first. Each array is then handed to DictionaryHelper.uih together with exactly two
 * of those tables, and each table appears in exactly one such call. Most keys are results of
 * WelriTec.BookmarkStart.b, and most values are enum members such as page orientations, outline
 * levels or footnote positions.
 */
using System.Collections;

internal partial class CharacterCodes
{
    /// <summary>
    /// As a static constructor it runs once, before the first use of any static member of
    /// CharacterCodes. If anything in it throws, the type fails to initialize and later uses
    /// surface a TypeInitializationException.
    /// </summary>
    static CharacterCodes()
    {
        // Every b call below receives this same value, so a change here affects all of them at
        // once.
        int stringKey = 18;
        // All tables are assigned before any uih call because each call takes two of them as
        // arguments. Moving a call above the assignment of its tables would hand it fields not yet
        // set by this constructor.
        MappingTable01 = new Hashtable();
        MappingTable02 = new Hashtable();
        MappingTable03 = new Hashtable();
        MappingTable04 = new Hashtable();
        MappingTable05 = new Hashtable();
        MappingTable06 = new Hashtable();
        MappingTable07 = new Hashtable();
        MappingTable08 = new Hashtable();
        footnotePositionsByName = new Hashtable();
        footnotePositionNames = new Hashtable();
        fontFamilyKindsByName = new Hashtable();
        fontFamilyKindNames = new Hashtable();
        fontPitchesByName = new Hashtable();
        fontPitchNames = new Hashtable();
        MappingTable15 = new Hashtable();
        MappingTable16 = new Hashtable();
        MappingTable17 = new Hashtable();
        MappingTable18 = new Hashtable();
        MappingTable19 = new Hashtable();
        MappingTable20 = new Hashtable();
        MappingTable21 = new Hashtable();
        MappingTable22 = new Hashtable();
        MappingTable23 = new Hashtable();
        MappingTable24 = new Hashtable();
        NameToEntry = new Hashtable();
        EntryToName = new Hashtable();
        // Each array alternates a key at even indexes with the value at the following odd index.
        // Inserting or deleting a single element shifts every later pair and leaves the final key
        // without a partner.
        object[] horizontalPositions = { WelriTec.BookmarkStart.b("", stringKey), WelriTec.Fields.Shape.RelativeHorizontalPosition.Character, WelriTec.BookmarkStart.b("", stringKey), WelriTec.Fields.Shape.RelativeHorizontalPosition.Page };
        // In every call the lower-numbered table, or the ByName table, or NameToEntry, comes
        // before its partner. Keeping that argument order consistent matters when adding a new
        // pair of tables.
        DictionaryHelper.uih(horizontalPositions, MappingTable21, MappingTable22);
        object[] orientations = { WelriTec.BookmarkStart.b("", stringKey), WelriTec.Documents.PageOrientation.Portrait, WelriTec.BookmarkStart.b("", stringKey), WelriTec.Documents.PageOrientation.Landscape };
        DictionaryHelper.uih(orientations, MappingTable19, MappingTable20);
        // The values are integer casts listed as 3, 1, 0, 4. Each pairing follows position in the
        // array, not numeric order, so reordering elements changes which key goes with which
        // value.
        object[] weights = { WelriTec.BookmarkStart.b("", stringKey), (Weight)3, WelriTec.BookmarkStart.b("", stringKey), (Weight)1, WelriTec.BookmarkStart.b("", stringKey), (Weight)0, WelriTec.BookmarkStart.b("", stringKey), (Weight)4 };
        DictionaryHelper.uih(weights, MappingTable17, MappingTable18);
        object[] verticalPositions = { WelriTec.BookmarkStart.b("", stringKey), WelriTec.VerticalPosition.Bottom, WelriTec.BookmarkStart.b("", stringKey), WelriTec.VerticalPosition.Center, WelriTec.BookmarkStart.b("", stringKey), WelriTec.VerticalPosition.Top, WelriTec.BookmarkStart.b("", stringKey), WelriTec.VerticalPosition.None };
        DictionaryHelper.uih(verticalPositions, MappingTable15, MappingTable16);
        object[] fontPitches = { WelriTec.BookmarkStart.b("", stringKey), WelriTec.Documents.FontPitch.Fixed, WelriTec.BookmarkStart.b("", stringKey), WelriTec.Documents.FontPitch.Variable };
        DictionaryHelper.uih(fontPitches, fontPitchesByName, fontPitchNames);
        // The first key is the literal empty string instead of a b result, paired with
        // (Alignment4)0. The remaining values run 0, 1, 2, 4, 5, 3 by position.
        object[] fontFamilyKinds = { "", (Alignment4)0, WelriTec.BookmarkStart.b("", stringKey), (Alignment4)1, WelriTec.BookmarkStart.b("", stringKey), (Alignment4)2, WelriTec.BookmarkStart.b("", stringKey), (Alignment4)4, WelriTec.BookmarkStart.b("", stringKey), (Alignment4)5, WelriTec.BookmarkStart.b("", stringKey), (Alignment4)3 };
        DictionaryHelper.uih(fontFamilyKinds, fontFamilyKindsByName, fontFamilyKindNames);
        object[] footnotePositions = { WelriTec.BookmarkStart.b("", stringKey), WelriTec.FootnotePosition.PrintImmediatelyBeneathText, WelriTec.BookmarkStart.b("", stringKey), WelriTec.FootnotePosition.PrintAtBottomOfPage, WelriTec.BookmarkStart.b("", stringKey), WelriTec.FootnotePosition.PrintAsEndOfSection, WelriTec.BookmarkStart.b("", stringKey), WelriTec.FootnotePosition.PrintAsEndOfDocument };
        DictionaryHelper.uih(footnotePositions, footnotePositionsByName, footnotePositionNames);
        // As with the font family kinds, the first key is the literal empty string, here paired
        // with SubSuperScript.None.
        object[] subSuperScripts = { "", WelriTec.Documents.SubSuperScript.None, WelriTec.BookmarkStart.b("", stringKey), WelriTec.Documents.SubSuperScript.SuperScript, WelriTec.BookmarkStart.b("", stringKey), WelriTec.Documents.SubSuperScript.SubScript };
        DictionaryHelper.uih(subSuperScripts, MappingTable07, MappingTable08);
        // The locale identifiers are written as raw integer casts to WelriTec.LocaleIDs rather
        // than as named members. Each value must stay directly after the b call it belongs to.
        object[] languages = { WelriTec.BookmarkStart.b("", stringKey), (WelriTec.LocaleIDs)2092, WelriTec.BookmarkStart.b("", stringKey), (WelriTec.LocaleIDs)1068, WelriTec.BookmarkStart.b("", stringKey), (WelriTec.LocaleIDs)2141, WelriTec.BookmarkStart.b("", stringKey), (WelriTec.LocaleIDs)1138, WelriTec.BookmarkStart.b("", stringKey), (WelriTec.LocaleIDs)1064, WelriTec.BookmarkStart.b("", stringKey), (WelriTec.LocaleIDs)1024 };
        DictionaryHelper.uih(languages, MappingTable01, MappingTable02);
        object[] styleTypes = { WelriTec.BookmarkStart.b("", stringKey), WelriTec.Documents.StyleType.ParagraphStyle, WelriTec.BookmarkStart.b("", stringKey), WelriTec.Documents.StyleType.CharacterStyle };
        DictionaryHelper.uih(styleTypes, MappingTable03, MappingTable04);
        // This array holds only b results and no enum values, so both the key and the value of
        // every pair come from b calls.
        object[] namePairs = { WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey) };
        DictionaryHelper.uih(namePairs, MappingTable05, MappingTable06);
        // The nine outline levels appear in ascending order from Level1 to Level9, each preceded
        // by its own key.
        object[] outlineLevels = { WelriTec.BookmarkStart.b("", stringKey), WelriTec.OutlineLevel.Level1, WelriTec.BookmarkStart.b("", stringKey), WelriTec.OutlineLevel.Level2, WelriTec.BookmarkStart.b("", stringKey), WelriTec.OutlineLevel.Level3, WelriTec.BookmarkStart.b("", stringKey), WelriTec.OutlineLevel.Level4, WelriTec.BookmarkStart.b("", stringKey), WelriTec.OutlineLevel.Level5, WelriTec.BookmarkStart.b("", stringKey), WelriTec.OutlineLevel.Level6, WelriTec.BookmarkStart.b("", stringKey), WelriTec.OutlineLevel.Level7, WelriTec.BookmarkStart.b("", stringKey), WelriTec.OutlineLevel.Level8, WelriTec.BookmarkStart.b("", stringKey), WelriTec.OutlineLevel.Level9 };
        DictionaryHelper.uih(outlineLevels, MappingTable23, MappingTable24);
        // Like the font family kinds and the sub/superscript array, this one opens with the
        // literal empty string. That key is paired with (ConnectionSiteType)2, and the later
        // values follow in the order 0, 1, 3.
        object[] codeEntries = { "", (WelriTec.Fields.Shape.ConnectionSiteType)2, WelriTec.BookmarkStart.b("", stringKey), (WelriTec.Fields.Shape.ConnectionSiteType)0, WelriTec.BookmarkStart.b("", stringKey), (WelriTec.Fields.Shape.ConnectionSiteType)1, WelriTec.BookmarkStart.b("", stringKey), (WelriTec.Fields.Shape.ConnectionSiteType)3 };
        DictionaryHelper.uih(codeEntries, NameToEntry, EntryToName);
    }
}
