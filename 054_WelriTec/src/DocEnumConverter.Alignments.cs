using System;
using System.Collections.Generic;
using WelriTec.Fields.Shape;
using WelriTec.Documents.Layout;
using WelriTec.Fields;
using WelriTec.Interface;
using System.Runtime.InteropServices;

internal partial class DocEnumConverter {
	internal static WelriTec.ShapeHorizontalAlignment ParseShapeHorizontalAlignment(string value) {
		string text = value;
		if (text == null)
			return WelriTec.ShapeHorizontalAlignment.Left;
		if (LookupTables.ahym == null) {
			Dictionary<string, int> dictionary = new Dictionary<string, int>(7)
			{
				{ "", 0 },
				{ "", 1 },
				{ "", 2 },
				{ "", 3 },
				{ "", 4 },
				{ "", 5 },
				{ "", 6 }
			};
			LookupTables.ahym = dictionary;
		}
		int num;
		return !LookupTables.ahym.TryGetValue(text, out num) ? WelriTec.ShapeHorizontalAlignment.Left : num switch
		{
			0 => WelriTec.ShapeHorizontalAlignment.Center,
			1 => WelriTec.ShapeHorizontalAlignment.Inside,
			2 => WelriTec.ShapeHorizontalAlignment.Left,
			3 => WelriTec.ShapeHorizontalAlignment.Outside,
			4 => WelriTec.ShapeHorizontalAlignment.Right,
			5 => WelriTec.ShapeHorizontalAlignment.None,
			6 => WelriTec.ShapeHorizontalAlignment.None,
			_ => WelriTec.ShapeHorizontalAlignment.Left,
		};
	}

#if WELRITEC_UNCALLED_ENUM_NAMES // ParseCellVerticalAlignment/CellVerticalAlignmentToString: called by no built file (the caller 055 TablePropertyReader is out); WelriTec.Fields.Shape.CellVerticalAlignment is declared nowhere
	internal static WelriTec.Fields.Shape.CellVerticalAlignment ParseCellVerticalAlignment(string value) {
		if ((value = value.ToLower()) != null) {
			if (value == "z")
				return WelriTec.Fields.Shape.CellVerticalAlignment.Center;
			if (value == "")
				return WelriTec.Fields.Shape.CellVerticalAlignment.Bottom;
		}
		return WelriTec.Fields.Shape.CellVerticalAlignment.Top;
	}

	internal static string CellVerticalAlignmentToString(WelriTec.Fields.Shape.CellVerticalAlignment value) {
		switch (value) {
			case WelriTec.Fields.Shape.CellVerticalAlignment.Center:
				return "z";
			case WelriTec.Fields.Shape.CellVerticalAlignment.Bottom:
				return "z";
		}
		return "";
	}
#endif

	internal static global::TableAlignment ParseTableAlignment(string value) {
		if ((value = value) != null) {
			if (value == "z")
				return global::TableAlignment.Right;
			if (value == "")
				return global::TableAlignment.Center;
		}
		return global::TableAlignment.Left;
	}

	internal static string TableAlignmentToString(global::TableAlignment value) {
		switch (value) {
			case global::TableAlignment.Center:
				return "z";
			case global::TableAlignment.Right:
				return "z";
		}
		return "";
	}

#if WELRITEC_UNCALLED_ENUM_NAMES // ToLabelString: called by no file; AnchorKind2 is declared nowhere
	internal static string ToLabelString(AnchorKind2 value) {
		switch (value) {
			case (AnchorKind2)0:
				return "";
			case (AnchorKind2)1:
				return "";
			case (AnchorKind2)2:
				return "";
			case (AnchorKind2)3:
				return "";
			case (AnchorKind2)4:
				return "";
			case (AnchorKind2)5:
				return "";
		}
		return null;
	}
#endif

	internal static string ListNumberAlignmentToString(WelriTec.Documents.ListNumberAlignment value) {
		switch (value) {
			case WelriTec.Documents.ListNumberAlignment.Left:
				return "";
			case WelriTec.Documents.ListNumberAlignment.Center:
				return "";
			case WelriTec.Documents.ListNumberAlignment.Right:
				return "";
		}
		return null;
	}

	internal static WelriTec.Documents.ListNumberAlignment ParseListNumberAlignment(string value) {
		if ((value = value) != null) {
			if (value == "z")
				return WelriTec.Documents.ListNumberAlignment.Center;
			if (value == "" || (value == ""))
				return WelriTec.Documents.ListNumberAlignment.Right;
		}
		return WelriTec.Documents.ListNumberAlignment.Left;
	}

	internal static string PageNumberStyleToString(WelriTec.Documents.PageNumberStyle value) {
		switch (value) {
			case WelriTec.Documents.PageNumberStyle.Arabic:
				return "";
			case WelriTec.Documents.PageNumberStyle.RomanUpper:
				return "";
			case WelriTec.Documents.PageNumberStyle.RomanLower:
				return "";
			case WelriTec.Documents.PageNumberStyle.LetterUpper:
				return "";
			case WelriTec.Documents.PageNumberStyle.LetterLower:
				return "";
		}
		return null;
	}

	internal static string ListPatternTypeToString(WelriTec.Documents.ListPatternType value) {
		switch (value) {
			case WelriTec.Documents.ListPatternType.Arabic:
				return "";
			case WelriTec.Documents.ListPatternType.UpRoman:
				return "";
			case WelriTec.Documents.ListPatternType.LowRoman:
				return "";
			case WelriTec.Documents.ListPatternType.UpLetter:
				return "";
			case WelriTec.Documents.ListPatternType.LowLetter:
				return "";
		}
		return null;
	}

	internal static string FootnoteNumberFormatToString(WelriTec.FootnoteNumberFormat value) {
		switch (value) {
			case WelriTec.FootnoteNumberFormat.Arabic:
				return "";
			case WelriTec.FootnoteNumberFormat.UpperCaseRoman:
				return "";
			case WelriTec.FootnoteNumberFormat.LowerCaseRoman:
				return "";
			case WelriTec.FootnoteNumberFormat.UpperCaseLetter:
				return "";
			case WelriTec.FootnoteNumberFormat.LowerCaseLetter:
				return "";
		}
		return null;
	}

	internal static WelriTec.Documents.ListPatternType ParseListPatternType(string value) {
		if ((value = value) != null) {
			if (value == "z")
				return WelriTec.Documents.ListPatternType.LowRoman;
			if (value == "")
				return WelriTec.Documents.ListPatternType.UpLetter;
			if (value == "")
				return WelriTec.Documents.ListPatternType.Arabic;
			if (value == "z")
				return WelriTec.Documents.ListPatternType.UpRoman;
			if (value == "")
				return WelriTec.Documents.ListPatternType.LowLetter;
		}
		return WelriTec.Documents.ListPatternType.None;
	}

	internal static WelriTec.Documents.PageNumberStyle ParsePageNumberStyle(string value) {
		if ((value = value) != null) {
			if (value == "z")
				return WelriTec.Documents.PageNumberStyle.RomanLower;
			if (value == "")
				return WelriTec.Documents.PageNumberStyle.Arabic;
			if (value == "z")
				return WelriTec.Documents.PageNumberStyle.RomanUpper;
			if (value == "z")
				return WelriTec.Documents.PageNumberStyle.LetterUpper;
			if (value == "")
				return WelriTec.Documents.PageNumberStyle.LetterLower;
		}
		return WelriTec.Documents.PageNumberStyle.None;
	}

	internal static WelriTec.FootnoteNumberFormat ParseFootnoteNumberFormat(string value) {
		if ((value = value) != null) {
			if (value == "z")
				return WelriTec.FootnoteNumberFormat.LowerCaseRoman;
			if (value == "")
				return WelriTec.FootnoteNumberFormat.Arabic;
			if (value == "z")
				return WelriTec.FootnoteNumberFormat.UpperCaseRoman;
			if (value == "z")
				return WelriTec.FootnoteNumberFormat.UpperCaseLetter;
			if (value == "")
				return WelriTec.FootnoteNumberFormat.LowerCaseLetter;
		}
		return WelriTec.FootnoteNumberFormat.None;
	}

	internal static string TabJustificationToString(WelriTec.Documents.TabJustification value) {
		switch (value) {
			case WelriTec.Documents.TabJustification.Left:
				return "";
			case WelriTec.Documents.TabJustification.Centered:
				return "";
			case WelriTec.Documents.TabJustification.Right:
				return "";
			case WelriTec.Documents.TabJustification.Decimal:
				return "";
		}
		return null;
	}

	internal static WelriTec.Documents.TabJustification ParseTabJustification(string value, string alternate) {
		if ((value = value) != null) {
			if (value == "")
				return WelriTec.Documents.TabJustification.Right;
			if (value == "z")
				return WelriTec.Documents.TabJustification.Centered;
			if (value == "")
				return WelriTec.Documents.TabJustification.Decimal;
		}
		return WelriTec.Documents.TabJustification.Left;
	}

	internal static WelriTec.Documents.TabLeader ParseTabLeader(string value, string alternate) {
		string text;
		if (alternate.Length > 0) {
			if ((text = alternate) != null) {
				if (text == "z")
					return WelriTec.Documents.TabLeader.Hyphenated;
				if (text == "z")
					return WelriTec.Documents.TabLeader.Dotted;
				if (text == "z")
					return WelriTec.Documents.TabLeader.Single;
			}
		}
		if ((text = value) == null)
			return WelriTec.Documents.TabLeader.NoLeader;
		if (LookupTables.ahyn == null) {
			Dictionary<string, int> dictionary = new Dictionary<string, int>(7)
			{
				{ "z", 0 },
				{ "", 1 },
				{ "", 2 },
				{ "", 3 },
				{ "", 4 },
				{ "", 5 },
				{ "", 6 }
			};
			LookupTables.ahyn = dictionary;
		}
		if (!LookupTables.ahyn.TryGetValue(text, out var num))
			return WelriTec.Documents.TabLeader.NoLeader;
		switch (num) {
			case 0:
			case 1:
				return WelriTec.Documents.TabLeader.Single;
			case 2:
				return WelriTec.Documents.TabLeader.Dotted;
			case 3:
			case 4:
			case 5:
			case 6:
				return WelriTec.Documents.TabLeader.Hyphenated;
		}
		return WelriTec.Documents.TabLeader.NoLeader;
	}
}
