/*
 * Fills thirteen pairs of lookup tables, once for the type, that tie names to document enum values
 * such as positions, orientations, font kinds, footnote placement, languages, style types, outline
 * levels and connection site kinds. Each group is written as a flat object array of alternating
 * name and value entries and handed to DictionaryHelper.mem together with its two tables. Most
 * names come from ColumnCollection.b, called with an empty string and the shared key 18. Because
 * this work happens in the static constructor, the tables are filled before any member of the
 * class can read them.
 */
using System.Collections;

internal partial class DocEnumConverter
{
  /// <summary>
  /// The runtime runs a static constructor once, before the first instance is created or any static
  /// member is used. If it throws, every later use of the type fails with a
  /// TypeInitializationException for the rest of the process.
  /// </summary>
  static DocEnumConverter() {
    // All 26 tables are created before any mem call so that every call below receives existing
    // tables. Each table is then passed to exactly one mem call.
    languageIdByName = new Hashtable();
    languageNameById = new Hashtable();
    FillModeTable = new Hashtable();
    styleTypeNames = new Hashtable();
    styleNameMap = new Hashtable();
    styleIdMap = new Hashtable();
    subSuperScriptByName = new Hashtable();
    subSuperScriptNames = new Hashtable();
    footnotePositionByName = new Hashtable();
    footnotePositionNames = new Hashtable();
    fontFamilyByName = new Hashtable();
    fontFamilyNames = new Hashtable();
    fontPitchByName = new Hashtable();
    fontPitchNames = new Hashtable();
    shapeVerticalAlignmentByName = new Hashtable();
    shapeVerticalAlignmentNames = new Hashtable();
    baselineAlignmentByName = new Hashtable();
    baselineAlignmentNames = new Hashtable();
    pageOrientationByName = new Hashtable();
    pageOrientationNames = new Hashtable();
    horizontalPositionByName = new Hashtable();
    horizontalPositionNames = new Hashtable();
    JoinTable = new Hashtable();
    CapTable = new Hashtable();
    ConnectionSiteTypeByName = new Hashtable();
    ConnectionSiteNameByType = new Hashtable();
    // Every b call in this constructor uses this one key, so changing it changes every name
    // produced below at once.
    int stringKey = 18;
    // Entries alternate name then value: indexes 0 and 2 hold names and indexes 1 and 3 hold
    // Character and Page, which gives two pairs.
    object[] horizontalPositions = new object[] {
            WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.RelativeHorizontalPosition.Character, 
            WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.RelativeHorizontalPosition.Page
        };
    // Where the table names show a direction, the table keyed by name is passed first and the
    // table of names second, and later calls keep that order.
    DictionaryHelper.mem(horizontalPositions, horizontalPositionByName, horizontalPositionNames);
    object[] pageOrientations = new object[] {
            WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.Documents.PageOrientation.Portrait, 
            WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.Documents.PageOrientation.Landscape
        };
    DictionaryHelper.mem(pageOrientations, pageOrientationByName, pageOrientationNames);
    // Four pairs in the order Bottom, Center, Top, Auto; the vertical positions below use Inline
    // as their fourth value in place of Auto.
    object[] baselineAlignments = new object[] {
            WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.Fields.Shape.BaselineAlignment.Bottom, 
            WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.Fields.Shape.BaselineAlignment.Center, 
            WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.Fields.Shape.BaselineAlignment.Top, 
            WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.Fields.Shape.BaselineAlignment.Auto
        };
    DictionaryHelper.mem(baselineAlignments, baselineAlignmentByName, baselineAlignmentNames);
    object[] verticalPositions = new object[] {
            WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.VerticalPosition.Bottom, 
            WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.VerticalPosition.Center, 
            WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.VerticalPosition.Top, 
            WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.VerticalPosition.Inline
        };
    // These pairs go into the tables named for shape vertical alignment, not into tables named for
    // vertical position.
    DictionaryHelper.mem(verticalPositions, shapeVerticalAlignmentByName, shapeVerticalAlignmentNames);
    object[] fontPitches = new object[] {
            WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.Documents.FontPitch.Fixed, 
            WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.Documents.FontPitch.Variable
        };
    DictionaryHelper.mem(fontPitches, fontPitchByName, fontPitchNames);
    // The first pair uses a literal name instead of a b call, so the name for Auto does not pass
    // through b while the other five family names do. SubSuperScript.None and
    // ConnectionSiteType.Custom follow the same pattern below.
    object[] fontFamilies = new object[] {
            "", WelriTec.Documents.FontFamily.Auto, 
            WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.Documents.FontFamily.Roman, 
            WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.Documents.FontFamily.Swiss, 
            WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.Documents.FontFamily.Modern, 
            WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.Documents.FontFamily.Script, 
            WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.Documents.FontFamily.Decorative
        };
    DictionaryHelper.mem(fontFamilies, fontFamilyByName, fontFamilyNames);
    // Four placements, listed from beneath the text to the end of the document.
    object[] footnotePositions = new object[] {
            WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.FootnotePosition.PrintImmediatelyBeneathText, 
            WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.FootnotePosition.PrintAtBottomOfPage, 
            WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.FootnotePosition.PrintAsEndOfSection, 
            WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.FootnotePosition.PrintAsEndOfDocument
        };
    DictionaryHelper.mem(footnotePositions, footnotePositionByName, footnotePositionNames);
    // Three pairs, with None first under a literal name.
    object[] subSuperScripts = new object[] {
            "", WelriTec.Documents.SubSuperScript.None, 
            WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.Documents.SubSuperScript.SuperScript, 
            WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.Documents.SubSuperScript.SubScript
        };
    DictionaryHelper.mem(subSuperScripts, subSuperScriptByName, subSuperScriptNames);
    // Only six language values are listed, ending with NoProof.
    object[] languages = new object[] {
            WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.Documents.Converters.Language.AzeriCyrillic, 
            WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.Documents.Converters.Language.AzeriLatin, 
            WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.Documents.Converters.Language.InuktitutLatinCanada, 
            WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.Documents.Converters.Language.Oromo, 
            WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.Documents.Converters.Language.Tajik, 
            WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.Documents.Converters.Language.NoProof
        };
    DictionaryHelper.mem(languages, languageIdByName, languageNameById);
    object[] styleTypes = new object[] {
            WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.Documents.StyleType.ParagraphStyle, 
            WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.Documents.StyleType.CharacterStyle
        };
    // Style type pairs are stored in FillModeTable and styleTypeNames, so code that looks up style
    // types has to go through FillModeTable.
    DictionaryHelper.mem(styleTypes, FillModeTable, styleTypeNames);
    // Unlike every other array here, all 36 entries come from b and none is an enum value. Read in
    // the same alternating layout, that is 18 name-to-name pairs, stored in styleNameMap and
    // styleIdMap.
    object[] styleNames = new object[] {
            WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.Collections.ColumnCollection.b("", stringKey), 
            WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.Collections.ColumnCollection.b("", stringKey), 
            WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.Collections.ColumnCollection.b("", stringKey), 
            WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.Collections.ColumnCollection.b("", stringKey)
        };
    DictionaryHelper.mem(styleNames, styleNameMap, styleIdMap);
    // Nine pairs, Level1 through Level9, in ascending order.
    object[] outlineLevels = new object[] {
            WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.OutlineLevel.Level1, 
            WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.OutlineLevel.Level2, 
            WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.OutlineLevel.Level3, 
            WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.OutlineLevel.Level4, 
            WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.OutlineLevel.Level5, 
            WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.OutlineLevel.Level6, 
            WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.OutlineLevel.Level7, 
            WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.OutlineLevel.Level8, 
            WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.OutlineLevel.Level9
        };
    // Outline level pairs go into JoinTable and CapTable, as those tables are named.
    DictionaryHelper.mem(outlineLevels, JoinTable, CapTable);
    // Custom comes first with a literal name; the other three kinds use names from b.
    object[] connectionSiteTypes = new object[] {
            "", WelriTec.Fields.Shape.ConnectionSiteType.Custom, 
            WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.Fields.Shape.ConnectionSiteType.None, 
            WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.Fields.Shape.ConnectionSiteType.Segments, 
            WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.Fields.Shape.ConnectionSiteType.Rect
        };
    DictionaryHelper.mem(connectionSiteTypes, ConnectionSiteTypeByName, ConnectionSiteNameByType);
  }
}
