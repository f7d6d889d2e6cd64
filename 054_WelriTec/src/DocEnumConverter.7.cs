using WelriTec;
using WelriTec.Documents;

internal partial class DocEnumConverter
{
	// Methods
	static DocEnumConverter()
	{
		ztj = new System.Collections.Hashtable();
		ztk = new System.Collections.Hashtable();
		ztl = new System.Collections.Hashtable();
		ztm = new System.Collections.Hashtable();
		ztn = new System.Collections.Hashtable();
		zto = new System.Collections.Hashtable();
		ztp = new System.Collections.Hashtable();
		ztq = new System.Collections.Hashtable();
		ztr = new System.Collections.Hashtable();
		zts = new System.Collections.Hashtable();
		ztt = new System.Collections.Hashtable();
		ztu = new System.Collections.Hashtable();
		ztv = new System.Collections.Hashtable();
		ztw = new System.Collections.Hashtable();
		ztx = new System.Collections.Hashtable();
		zty = new System.Collections.Hashtable();
		ztz = new System.Collections.Hashtable();
		zua = new System.Collections.Hashtable();
		zub = new System.Collections.Hashtable();
		zuc = new System.Collections.Hashtable();
		zud = new System.Collections.Hashtable();
		zue = new System.Collections.Hashtable();
		zuf = new System.Collections.Hashtable();
		zug = new System.Collections.Hashtable();
		zuh = new System.Collections.Hashtable();
		zui = new System.Collections.Hashtable();

		CollectionUtil.uhh(new object[]
		{
			"", RelativeHorizontalPosition.Character,
			"", RelativeHorizontalPosition.Page
		}, zud, zue);

		CollectionUtil.uhh(new object[]
		{
			"portrait", PageOrientation.Portrait,
			"landscape", PageOrientation.Landscape
		}, zub, zuc);

		CollectionUtil.uhh(new object[]
		{
			"", JustificationKind.Right,
			"", JustificationKind.Center,
			"", JustificationKind.Left,
			"", JustificationKind.Both
		}, ztz, zua);

		CollectionUtil.uhh(new object[]
		{
			"", VerticalPosition.Bottom,
			"", VerticalPosition.Center,
			"", VerticalPosition.Top,
			"", VerticalPosition.None
		}, ztx, zty);

		CollectionUtil.uhh(new object[]
		{
			"Fixed", FontPitch.Fixed,
			"Variable", FontPitch.Variable
		}, ztv, ztw);

		CollectionUtil.uhh(new object[]
		{
			"", AlignmentKind3.None,
			"", AlignmentKind3.Left,
			"", AlignmentKind3.Center,
			"", AlignmentKind3.Right,
			"", AlignmentKind3.Distribute,
			"", AlignmentKind3.Justify
		}, ztt, ztu);

		CollectionUtil.uhh(new object[]
		{
			"", FootnotePosition.PrintImmediatelyBeneathText,
			"", FootnotePosition.PrintAtBottomOfPage,
			"", FootnotePosition.PrintAsEndOfSection,
			"", FootnotePosition.PrintAsEndOfDocument
		}, ztr, zts);

		CollectionUtil.uhh(new object[]
		{
			"", SubSuperScript.None,
			"superscript", SubSuperScript.SuperScript,
			"subscript", SubSuperScript.SubScript
		}, ztp, ztq);

		CollectionUtil.uhh(new object[]
		{
			"", LookupKey.CharacterFormat,
			"", LookupKey.ParagraphFormat,
			"", LookupKey.TableFormat,
			"", LookupKey.RowFormat,
			"", LookupKey.CellFormat,
			"", LookupKey.SectionFormat
		}, ztj, ztk);

		CollectionUtil.uhh(new object[]
		{
			"paragraph", StyleType.ParagraphStyle,
			"character", StyleType.CharacterStyle
		}, ztl, ztm);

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
		}, ztn, zto);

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
		}, zuf, zug);

		CollectionUtil.uhh(new object[]
		{
			"", ColorValue.None,
			"", ColorValue.Rgb,
			"", ColorValue.Theme,
			"", ColorValue.System
		}, zuh, zui);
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
		return (string)CollectionUtil.uhi(zuc, orientation, "");
	}

	internal static PageOrientation NameToPageOrientation(string orientation)
	{
		return (PageOrientation)CollectionUtil.uhi(zub, orientation, PageOrientation.Portrait);
	}
}
