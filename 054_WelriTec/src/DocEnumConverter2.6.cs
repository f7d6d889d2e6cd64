/*
 * Fills the class's static lookup tables once, before the class is first used. Each group is an
 * object array that alternates a string with a value: an enum member or an int cast to one of the
 * document enums. Each array goes with a pair of hashtables to DictionaryHelper.ujc. So the tables
 * must exist before any array is handed over, and each pair of tables receives exactly one array.
 * Every string comes from BookmarkStart.b with the same seed, apart from a few literal entries.
 */
using System.Collections;
using WelriTec;
using WelriTec.Documents;

internal partial class DocEnumConverter2
{
	static DocEnumConverter2()
	{
		// Every string in the arrays below comes from this one local, passed unchanged to each
		// BookmarkStart.b call. Changing it changes every generated key at once.
		int seed = 13;
		// All twenty-six tables are created first. The later ujc calls receive them as arguments,
		// so moving a creation below its call would pass a null table.
		styleIndexByName = new Hashtable();
		styleNameById = new Hashtable();
		LookupTable03 = new Hashtable();
		styleTypeNames = new Hashtable();
		nameAliases = new Hashtable();
		styleKeyNames = new Hashtable();
		subSuperScripts = new Hashtable();
		subSuperScriptNames = new Hashtable();
		FootnotePositionLookup = new Hashtable();
		FootnotePositionReverse = new Hashtable();
		CaseCodeLookup = new Hashtable();
		CaseCodeReverse = new Hashtable();
		FontPitchLookup = new Hashtable();
		FontPitchReverse = new Hashtable();
		LookupTable15 = new Hashtable();
		LookupTable16 = new Hashtable();
		AlignmentCodeLookup = new Hashtable();
		AlignmentCodeReverse = new Hashtable();
		pageOrientations = new Hashtable();
		pageOrientationNames = new Hashtable();
		LookupTable21 = new Hashtable();
		LookupTable22 = new Hashtable();
		LookupTable23 = new Hashtable();
		LookupTable24 = new Hashtable();
		AlignmentByName = new Hashtable();
		AlignmentNames = new Hashtable();
        // Each array has an even length and alternates a string with its value. Adding an entry
        // means adding both elements, or every later pair shifts by one.
        object[] obj = new object[4]
		{
			BookmarkStart.b("", seed),
			RelativeHorizontalPosition.Character,
			BookmarkStart.b("", seed),
			RelativeHorizontalPosition.Page
		};
        // The first table of each pair is passed before the second. The two tables of a pair are
        // never shared with another array.
        DictionaryHelper.ujc(obj, LookupTable21, LookupTable22);
		object[] obj2 = new object[4]
		{
			BookmarkStart.b("", seed),
			PageOrientation.Portrait,
			BookmarkStart.b("", seed),
			PageOrientation.Landscape
		};
		DictionaryHelper.ujc(obj2, pageOrientations, pageOrientationNames);
		// The AlignmentCode members are given as cast integers in the order 3, 1, 0, 4. Each
		// string pairs with the value that follows it, not with its position.
		object[] obj3 = new object[8]
		{
			BookmarkStart.b("", seed),
			(AlignmentCode)3,
			BookmarkStart.b("", seed),
			(AlignmentCode)1,
			BookmarkStart.b("", seed),
			(AlignmentCode)0,
			BookmarkStart.b("", seed),
			(AlignmentCode)4
		};
		DictionaryHelper.ujc(obj3, AlignmentCodeLookup, AlignmentCodeReverse);
		object[] obj4 = new object[8]
		{
			BookmarkStart.b("", seed),
			VerticalPosition.Bottom,
			BookmarkStart.b("", seed),
			VerticalPosition.Center,
			BookmarkStart.b("", seed),
			VerticalPosition.Top,
			BookmarkStart.b("", seed),
			VerticalPosition.None
		};
		DictionaryHelper.ujc(obj4, LookupTable15, LookupTable16);
		object[] obj5 = new object[4]
		{
			BookmarkStart.b("", seed),
			FontPitch.Fixed,
			BookmarkStart.b("", seed),
			FontPitch.Variable
		};
		DictionaryHelper.ujc(obj5, FontPitchLookup, FontPitchReverse);
		// This array and the SubSuperScript and ColorKind2 arrays start with a literal string
		// rather than a generated one. The rest of each array follows the usual string-then-value
		// order.
		object[] obj6 = new object[12]
		{
			"",
			(LineStyle3)0,
			BookmarkStart.b("", seed),
			(LineStyle3)1,
			BookmarkStart.b("", seed),
			(LineStyle3)2,
			BookmarkStart.b("", seed),
			(LineStyle3)4,
			BookmarkStart.b("", seed),
			(LineStyle3)5,
			BookmarkStart.b("", seed),
			(LineStyle3)3
		};
		DictionaryHelper.ujc(obj6, CaseCodeLookup, CaseCodeReverse);
		object[] obj7 = new object[8]
		{
			BookmarkStart.b("", seed),
			FootnotePosition.PrintImmediatelyBeneathText,
			BookmarkStart.b("", seed),
			FootnotePosition.PrintAtBottomOfPage,
			BookmarkStart.b("", seed),
			FootnotePosition.PrintAsEndOfSection,
			BookmarkStart.b("", seed),
			FootnotePosition.PrintAsEndOfDocument
		};
		DictionaryHelper.ujc(obj7, FootnotePositionLookup, FootnotePositionReverse);
		object[] obj8 = new object[6]
		{
			"",
			SubSuperScript.None,
			BookmarkStart.b("", seed),
			SubSuperScript.SuperScript,
			BookmarkStart.b("", seed),
			SubSuperScript.SubScript
		};
		DictionaryHelper.ujc(obj8, subSuperScripts, subSuperScriptNames);
		// The BuiltinStyleId values are cast integers, not named members. Each string pairs only
		// with the id directly after it, here six pairs.
		object[] obj9 = new object[12]
		{
			BookmarkStart.b("", seed),
			(BuiltinStyleId)2092,
			BookmarkStart.b("", seed),
			(BuiltinStyleId)1068,
			BookmarkStart.b("", seed),
			(BuiltinStyleId)2141,
			BookmarkStart.b("", seed),
			(BuiltinStyleId)1138,
			BookmarkStart.b("", seed),
			(BuiltinStyleId)1064,
			BookmarkStart.b("", seed),
			(BuiltinStyleId)1024
		};
		DictionaryHelper.ujc(obj9, styleIndexByName, styleNameById);
		object[] obj10 = new object[4]
		{
			BookmarkStart.b("", seed),
			StyleType.ParagraphStyle,
			BookmarkStart.b("", seed),
			StyleType.CharacterStyle
		};
		DictionaryHelper.ujc(obj10, LookupTable03, styleTypeNames);
		// Unlike the other arrays, all 34 elements come from BookmarkStart.b, with no enum values.
		// Read as alternating pairs like the rest, that gives 17 string-to-string pairs for the
		// nameAliases and styleKeyNames tables.
		object[] obj11 = new object[34]
		{
			BookmarkStart.b("", seed),
			BookmarkStart.b("", seed),
			BookmarkStart.b("", seed),
			BookmarkStart.b("", seed),
			BookmarkStart.b("", seed),
			BookmarkStart.b("", seed),
			BookmarkStart.b("", seed),
			BookmarkStart.b("", seed),
			BookmarkStart.b("", seed),
			BookmarkStart.b("", seed),
			BookmarkStart.b("", seed),
			BookmarkStart.b("", seed),
			BookmarkStart.b("", seed),
			BookmarkStart.b("", seed),
			BookmarkStart.b("", seed),
			BookmarkStart.b("", seed),
			BookmarkStart.b("", seed),
			BookmarkStart.b("", seed),
			BookmarkStart.b("", seed),
			BookmarkStart.b("", seed),
			BookmarkStart.b("", seed),
			BookmarkStart.b("", seed),
			BookmarkStart.b("", seed),
			BookmarkStart.b("", seed),
			BookmarkStart.b("", seed),
			BookmarkStart.b("", seed),
			BookmarkStart.b("", seed),
			BookmarkStart.b("", seed),
			BookmarkStart.b("", seed),
			BookmarkStart.b("", seed),
			BookmarkStart.b("", seed),
			BookmarkStart.b("", seed),
			BookmarkStart.b("", seed),
			BookmarkStart.b("", seed)
		};
		DictionaryHelper.ujc(obj11, nameAliases, styleKeyNames);
		// Nine pairs, one for each OutlineLevel from Level1 to Level9, in ascending order.
		object[] obj12 = new object[18]
		{
			BookmarkStart.b("", seed),
			OutlineLevel.Level1,
			BookmarkStart.b("", seed),
			OutlineLevel.Level2,
			BookmarkStart.b("", seed),
			OutlineLevel.Level3,
			BookmarkStart.b("", seed),
			OutlineLevel.Level4,
			BookmarkStart.b("", seed),
			OutlineLevel.Level5,
			BookmarkStart.b("", seed),
			OutlineLevel.Level6,
			BookmarkStart.b("", seed),
			OutlineLevel.Level7,
			BookmarkStart.b("", seed),
			OutlineLevel.Level8,
			BookmarkStart.b("", seed),
			OutlineLevel.Level9
		};
		DictionaryHelper.ujc(obj12, LookupTable23, LookupTable24);
		// The AlignmentByName and AlignmentNames tables are filled with ColorKind2 values, cast
		// from integers in the order 2, 0, 1, 3. Code that reads them gets ColorKind2 values,
		// whatever the table names suggest.
		object[] obj13 = new object[8]
		{
			"",
			(ColorKind2)2,
			BookmarkStart.b("", seed),
			(ColorKind2)0,
			BookmarkStart.b("", seed),
			(ColorKind2)1,
			BookmarkStart.b("", seed),
			(ColorKind2)3
		};
		DictionaryHelper.ujc(obj13, AlignmentByName, AlignmentNames);
	}
}
