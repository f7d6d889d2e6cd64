/*
 * Creates the class's lookup tables in its static constructor, then passes them with arrays that
 * pair text with document enum values. The enums cover horizontal position, page orientation,
 * baseline, vertical position, font pitch and family, footnote position, sub/superscript,
 * language, style type, outline level and connection site type. Every table is created first. Each
 * group of entries then goes as one flat array to DictionaryHelper.ᜁ, together with two of those
 * tables. The constructor runs once, before the first use of any static member of the class.
 */
using System.Collections;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Documents.Converters;
using WelriTec.Fields.Shape;

internal partial class DocEnumMapper
{
	static DocEnumMapper()
	{
		// All twenty-six tables are assigned before any array is passed on, so none is still null
		// when DictionaryHelper.ᜁ receives it.
		LanguageIds = new Hashtable();
		LanguageNames = new Hashtable();
		CacheTable3 = new Hashtable();
		StyleTypeNames = new Hashtable();
		StyleAliases = new Hashtable();
		StyleIdentifiers = new Hashtable();
		SubSuperScriptsByName = new Hashtable();
		SubSuperScriptNames = new Hashtable();
		footnotePositionByName = new Hashtable();
		footnotePositionNames = new Hashtable();
		fontFamilyByName = new Hashtable();
		fontFamilyNames = new Hashtable();
		fontPitchByName = new Hashtable();
		fontPitchNames = new Hashtable();
		verticalAlignmentByText = new Hashtable();
		fps = new Hashtable();
		baselineByText = new Hashtable();
		baselineToText = new Hashtable();
		PageOrientationsByName = new Hashtable();
		PageOrientationNames = new Hashtable();
		horizontalPositionByText = new Hashtable();
		horizontalPositionToText = new Hashtable();
		CacheTable23 = new Hashtable();
		CacheTable24 = new Hashtable();
		ConnectionSiteTypesByName = new Hashtable();
		ConnectionSiteNamesByType = new Hashtable();
		// Each array alternates text at even indices with the value it goes with at the next odd
		// index, so four elements give two pairs, here Character and Page.
		object[] array = new object[4]
		{
			ColumnCollection.b("", 5),
			RelativeHorizontalPosition.Character,
			ColumnCollection.b("", 5),
			RelativeHorizontalPosition.Page
		};
		DictionaryHelper.ᜁ(array, horizontalPositionByText, horizontalPositionToText);
		array = new object[4]
		{
			ColumnCollection.b("", 5),
			PageOrientation.Portrait,
			ColumnCollection.b("", 5),
			PageOrientation.Landscape
		};
		DictionaryHelper.ᜁ(array, PageOrientationsByName, PageOrientationNames);
		array = new object[8]
		{
			ColumnCollection.b("", 5),
			BaselineAlignment.Bottom,
			ColumnCollection.b("", 5),
			BaselineAlignment.Center,
			ColumnCollection.b("", 5),
			BaselineAlignment.Top,
			ColumnCollection.b("", 5),
			BaselineAlignment.Auto
		};
		DictionaryHelper.ᜁ(array, baselineByText, baselineToText);
		array = new object[8]
		{
			ColumnCollection.b("", 5),
			VerticalPosition.Bottom,
			ColumnCollection.b("", 5),
			VerticalPosition.Center,
			ColumnCollection.b("", 5),
			VerticalPosition.Top,
			ColumnCollection.b("", 5),
			VerticalPosition.Inline
		};
		// Eight elements give four VerticalPosition pairs, Bottom, Center, Top and Inline, passed
		// with verticalAlignmentByText and fps.
		DictionaryHelper.ᜁ(array, verticalAlignmentByText, fps);
		array = new object[4]
		{
			ColumnCollection.b("", 5),
			FontPitch.Fixed,
			ColumnCollection.b("", 5),
			FontPitch.Variable
		};
		DictionaryHelper.ᜁ(array, fontPitchByName, fontPitchNames);
		// Twelve elements give six FontFamily pairs. The text for Auto is a literal empty string
		// rather than a ColumnCollection.b result.
		array = new object[12]
		{
			"",
			FontFamily.Auto,
			ColumnCollection.b("", 5),
			FontFamily.Roman,
			ColumnCollection.b("", 5),
			FontFamily.Swiss,
			ColumnCollection.b("", 5),
			FontFamily.Modern,
			ColumnCollection.b("", 5),
			FontFamily.Script,
			ColumnCollection.b("", 5),
			FontFamily.Decorative
		};
		DictionaryHelper.ᜁ(array, fontFamilyByName, fontFamilyNames);
		// Four FootnotePosition pairs, from printing immediately beneath the text to printing at
		// the end of the document.
		array = new object[8]
		{
			ColumnCollection.b("", 5),
			FootnotePosition.PrintImmediatelyBeneathText,
			ColumnCollection.b("", 5),
			FootnotePosition.PrintAtBottomOfPage,
			ColumnCollection.b("", 5),
			FootnotePosition.PrintAsEndOfSection,
			ColumnCollection.b("", 5),
			FootnotePosition.PrintAsEndOfDocument
		};
		DictionaryHelper.ᜁ(array, footnotePositionByName, footnotePositionNames);
		// Six elements give three SubSuperScript pairs: None under a literal empty string, then
		// SuperScript and SubScript.
		array = new object[6]
		{
			"",
			SubSuperScript.None,
			ColumnCollection.b("", 5),
			SubSuperScript.SuperScript,
			ColumnCollection.b("", 5),
			SubSuperScript.SubScript
		};
		DictionaryHelper.ᜁ(array, SubSuperScriptsByName, SubSuperScriptNames);
		// Only six Language members appear here, NoProof among them; no other member has text in
		// this array.
		array = new object[12]
		{
			ColumnCollection.b("", 5),
			Language.AzeriCyrillic,
			ColumnCollection.b("", 5),
			Language.AzeriLatin,
			ColumnCollection.b("", 5),
			Language.InuktitutLatinCanada,
			ColumnCollection.b("", 5),
			Language.Oromo,
			ColumnCollection.b("", 5),
			Language.Tajik,
			ColumnCollection.b("", 5),
			Language.NoProof
		};
		DictionaryHelper.ᜁ(array, LanguageIds, LanguageNames);
		array = new object[4]
		{
			ColumnCollection.b("", 5),
			StyleType.ParagraphStyle,
			ColumnCollection.b("", 5),
			StyleType.CharacterStyle
		};
		DictionaryHelper.ᜁ(array, CacheTable3, StyleTypeNames);
		// Unlike the other arrays, this one holds thirty-six strings and no enum values. With the
		// same even/odd layout it gives eighteen text-to-text pairs for StyleAliases and
		// StyleIdentifiers.
		array = new object[36]
		{
			ColumnCollection.b("", 5),
			ColumnCollection.b("", 5),
			ColumnCollection.b("", 5),
			ColumnCollection.b("", 5),
			ColumnCollection.b("", 5),
			ColumnCollection.b("", 5),
			ColumnCollection.b("", 5),
			ColumnCollection.b("", 5),
			ColumnCollection.b("", 5),
			ColumnCollection.b("", 5),
			ColumnCollection.b("", 5),
			ColumnCollection.b("", 5),
			ColumnCollection.b("", 5),
			ColumnCollection.b("", 5),
			ColumnCollection.b("", 5),
			ColumnCollection.b("", 5),
			ColumnCollection.b("", 5),
			ColumnCollection.b("", 5),
			ColumnCollection.b("", 5),
			ColumnCollection.b("", 5),
			ColumnCollection.b("", 5),
			ColumnCollection.b("", 5),
			ColumnCollection.b("", 5),
			ColumnCollection.b("", 5),
			ColumnCollection.b("", 5),
			ColumnCollection.b("", 5),
			ColumnCollection.b("", 5),
			ColumnCollection.b("", 5),
			ColumnCollection.b("", 5),
			ColumnCollection.b("", 5),
			ColumnCollection.b("", 5),
			ColumnCollection.b("", 5),
			ColumnCollection.b("", 5),
			ColumnCollection.b("", 5),
			ColumnCollection.b("", 5),
			ColumnCollection.b("", 5)
		};
		DictionaryHelper.ᜁ(array, StyleAliases, StyleIdentifiers);
		// Eighteen elements give nine pairs, one for each OutlineLevel from Level1 to Level9,
		// passed with CacheTable23 and CacheTable24.
		array = new object[18]
		{
			ColumnCollection.b("", 5),
			OutlineLevel.Level1,
			ColumnCollection.b("", 5),
			OutlineLevel.Level2,
			ColumnCollection.b("", 5),
			OutlineLevel.Level3,
			ColumnCollection.b("", 5),
			OutlineLevel.Level4,
			ColumnCollection.b("", 5),
			OutlineLevel.Level5,
			ColumnCollection.b("", 5),
			OutlineLevel.Level6,
			ColumnCollection.b("", 5),
			OutlineLevel.Level7,
			ColumnCollection.b("", 5),
			OutlineLevel.Level8,
			ColumnCollection.b("", 5),
			OutlineLevel.Level9
		};
		DictionaryHelper.ᜁ(array, CacheTable23, CacheTable24);
		// Four ConnectionSiteType pairs: Custom under a literal empty string, then None, Segments
		// and Rect.
		array = new object[8]
		{
			"",
			ConnectionSiteType.Custom,
			ColumnCollection.b("", 5),
			ConnectionSiteType.None,
			ColumnCollection.b("", 5),
			ConnectionSiteType.Segments,
			ColumnCollection.b("", 5),
			ConnectionSiteType.Rect
		};
		DictionaryHelper.ᜁ(array, ConnectionSiteTypesByName, ConnectionSiteNamesByType);
	}
}
