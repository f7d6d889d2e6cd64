using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields.Shape;

internal partial class DocEnumConverter
{
	// Methods
	static DocEnumConverter()
	{
		LookupTable01 = new System.Collections.Hashtable();
		IndexToNameMap = new System.Collections.Hashtable();
		LookupTable03 = new System.Collections.Hashtable();
		LookupTable04 = new System.Collections.Hashtable();
		LookupTable05 = new System.Collections.Hashtable();
		LookupTable06 = new System.Collections.Hashtable();
		LookupTable07 = new System.Collections.Hashtable();
		LookupTable08 = new System.Collections.Hashtable();
		FootnotePositionByName = new System.Collections.Hashtable();
		FootnotePositionNames = new System.Collections.Hashtable();
		CodeByName = new System.Collections.Hashtable();
		CodeNames = new System.Collections.Hashtable();
		FontPitchByName = new System.Collections.Hashtable();
		FontPitchNames = new System.Collections.Hashtable();
		LookupTable15 = new System.Collections.Hashtable();
		LookupTable16 = new System.Collections.Hashtable();
		LookupTable17 = new System.Collections.Hashtable();
		LookupTable18 = new System.Collections.Hashtable();
		LookupTable19 = new System.Collections.Hashtable();
		LookupTable20 = new System.Collections.Hashtable();
		LookupTable21 = new System.Collections.Hashtable();
		LookupTable22 = new System.Collections.Hashtable();
		LookupTable23 = new System.Collections.Hashtable();
		LookupTable24 = new System.Collections.Hashtable();
		StringToKind = new System.Collections.Hashtable();
		KindToString = new System.Collections.Hashtable();

		CollectionUtil.uhh(new object[]
		{
			"", RelativeHorizontalPosition.Character,
			"", RelativeHorizontalPosition.Page
		}, LookupTable21, LookupTable22);

		CollectionUtil.uhh(new object[]
		{
			"portrait", PageOrientation.Portrait,
			"landscape", PageOrientation.Landscape
		}, LookupTable19, LookupTable20);

#if WELRITEC_UNCALLED_ENUM_NAMES // the JustificationKind tables: read only by PositionKindToName/ParsePositionKind, under #if (called by no file); JustificationKind declared nowhere
		CollectionUtil.uhh(new object[]
		{
			"", JustificationKind.Right,
			"", JustificationKind.Center,
			"", JustificationKind.Left,
			"", JustificationKind.Both
		}, LookupTable17, LookupTable18);
#endif

		CollectionUtil.uhh(new object[]
		{
			"", VerticalPosition.Bottom,
			"", VerticalPosition.Center,
			"", VerticalPosition.Top,
			"", VerticalPosition.None
		}, LookupTable15, LookupTable16);

		CollectionUtil.uhh(new object[]
		{
			"Fixed", FontPitch.Fixed,
			"Variable", FontPitch.Variable
		}, FontPitchByName, FontPitchNames);

#if WELRITEC_UNCALLED_ENUM_NAMES // the AlignmentKind3 tables: read only by DocEnumConverter.BorderStyles GetCodeName/ParseCode, under #if (called by no file); AlignmentKind3 declared nowhere
		CollectionUtil.uhh(new object[]
		{
			"", AlignmentKind3.None,
			"", AlignmentKind3.Left,
			"", AlignmentKind3.Center,
			"", AlignmentKind3.Right,
			"", AlignmentKind3.Distribute,
			"", AlignmentKind3.Justify
		}, CodeByName, CodeNames);
#endif

		CollectionUtil.uhh(new object[]
		{
			"", FootnotePosition.PrintImmediatelyBeneathText,
			"", FootnotePosition.PrintAtBottomOfPage,
			"", FootnotePosition.PrintAsEndOfSection,
			"", FootnotePosition.PrintAsEndOfDocument
		}, FootnotePositionByName, FootnotePositionNames);

		CollectionUtil.uhh(new object[]
		{
			"", SubSuperScript.None,
			"superscript", SubSuperScript.SuperScript,
			"subscript", SubSuperScript.SubScript
		}, LookupTable07, LookupTable08);

#if WELRITEC_UNCALLED_ENUM_NAMES // the LookupKey tables: read only by IndexToName/NameToIndex, under #if (called by no file); no reachable enum LookupKey
		CollectionUtil.uhh(new object[]
		{
			"", LookupKey.CharacterFormat,
			"", LookupKey.ParagraphFormat,
			"", LookupKey.TableFormat,
			"", LookupKey.RowFormat,
			"", LookupKey.CellFormat,
			"", LookupKey.SectionFormat
		}, LookupTable01, IndexToNameMap);
#endif

		CollectionUtil.uhh(new object[]
		{
			"paragraph", StyleType.ParagraphStyle,
			"character", StyleType.CharacterStyle
		}, LookupTable03, LookupTable04);

		CollectionUtil.uhh(new object[]
		{
			"", "",
			"", "",
			"", "",
			"", "",
			"", "",
			"", "",
			"", "",
			"", "",
			"", "",
			"", "",
			"", "",
			"", "",
			"", "",
			"", "",
			"", "",
			"", "",
			"", ""
		}, LookupTable05, LookupTable06);

		CollectionUtil.uhh(new object[]
		{
			"", OutlineLevel.Level1,
			"", OutlineLevel.Level2,
			"", OutlineLevel.Level3,
			"", OutlineLevel.Level4,
			"", OutlineLevel.Level5,
			"", OutlineLevel.Level6,
			"", OutlineLevel.Level7,
			"", OutlineLevel.Level8,
			"", OutlineLevel.Level9
		}, LookupTable23, LookupTable24);

#if WELRITEC_UNCALLED_ENUM_NAMES // the ColorValue tables: read only by ParseKind/FormatKind, under #if (called by no file); no reachable enum ColorValue
		CollectionUtil.uhh(new object[]
		{
			"", ColorValue.None,
			"", ColorValue.Rgb,
			"", ColorValue.Theme,
			"", ColorValue.System
		}, StringToKind, KindToString);
#endif
	}

	private static string GetHyphenSeparatedPart(string value, int index)
	{
		if (!StringHelper.nns(value))
		{
			return null;
		}
		string[] parts = value.Split(new char[] { '-' });
		if (parts.Length == 2)
		{
			return parts[index];
		}
		return null;
	}

	internal static string PageOrientationToName(PageOrientation orientation)
	{
		return (string)CollectionUtil.uhi(LookupTable20, orientation, "");
	}

	internal static PageOrientation NameToPageOrientation(string orientation)
	{
		return (PageOrientation)CollectionUtil.uhi(LookupTable19, orientation, PageOrientation.Portrait);
	}
}
