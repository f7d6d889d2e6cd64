// Rest of XlsExtendedFormat (src/XlsExtendedFormat.AutomaticColor.cs): the fields its members read and set, which no rendering of the
// class declares - the XF record it wraps, its workbook, the colour objects made from the record's colour indexes
// (CreateColorObjects), the gradient fill and the index in the workbook's format list.
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using System.Drawing;

internal partial class XlsExtendedFormat
{
	private XfRecord xfRecord;

	private XlsWorkbook workbook;

	private OColor foreOColor;

	private OColor patternOColor;

	private OColor topBorderOColor;

	private OColor bottomBorderOColor;

	private OColor leftBorderOColor;

	private OColor rightBorderOColor;

	private OColor diagonalBorderOColor;

	private XlsShapeFill gradientFill;

	private int internalIndex;

	// The format's own calls reach the interface properties it implements explicitly by Get<Name>() / Set<Name>(value).
	internal int GetNumberFormatIndex() => ((IExtendedFormat)this).NumberFormatIndex;
	internal void SetNumberFormatIndex(int value) => ((IExtendedFormat)this).NumberFormatIndex = value;
	internal ExcelPatternType GetFillPattern() => ((IExtendedFormat)this).FillPattern;
	internal HorizontalAlignType GetHorizontalAlignment() => ((IExtendedFormat)this).HorizontalAlignment;
	internal int GetIndentLevel() => ((IExtendedFormat)this).IndentLevel;
	internal bool GetLocked() => ((IExtendedFormat)this).Locked;
	internal string GetNumberFormatLocal() => ((IExtendedFormat)this).NumberFormatLocal;
	internal void SetNumberFormatLocal(string value) => ((IExtendedFormat)this).NumberFormatLocal = value;
	internal bool GetShrinkToFit() => ((IExtendedFormat)this).ShrinkToFit;
	internal bool GetWrapText() => ((IExtendedFormat)this).WrapText;
	internal VerticalAlignType GetVerticalAlignment() => ((IExtendedFormat)this).VerticalAlignment;
	internal bool GetIncludeAlignment() => ((IExtendedFormat)this).IncludeAlignment;
	internal void SetIncludeAlignment(bool value) => ((IExtendedFormat)this).IncludeAlignment = value;
	internal bool GetIncludeBorder() => ((IExtendedFormat)this).IncludeBorder;
	internal void SetIncludeBorder(bool value) => ((IExtendedFormat)this).IncludeBorder = value;
	internal bool GetIncludeFont() => ((IExtendedFormat)this).IncludeFont;
	internal void SetIncludeFont(bool value) => ((IExtendedFormat)this).IncludeFont = value;
	internal bool GetIncludeNumberFormat() => ((IExtendedFormat)this).IncludeNumberFormat;
	internal void SetIncludeNumberFormat(bool value) => ((IExtendedFormat)this).IncludeNumberFormat = value;
	internal bool GetIncludePatterns() => ((IExtendedFormat)this).IncludePatterns;
	internal void SetIncludePatterns(bool value) => ((IExtendedFormat)this).IncludePatterns = value;
	internal bool GetIncludeProtection() => ((IExtendedFormat)this).IncludeProtection;
	internal void SetIncludeProtection(bool value) => ((IExtendedFormat)this).IncludeProtection = value;
	internal ExcelColors GetPatternKnownColor() => ((IExtendedFormat)this).PatternKnownColor;
	internal void SetPatternKnownColor(ExcelColors value) => ((IExtendedFormat)this).PatternKnownColor = value;
	internal Color GetPatternColor() => ((IExtendedFormat)this).PatternColor;
	internal void SetPatternColor(Color value) => ((IExtendedFormat)this).PatternColor = value;
	internal ExcelColors GetKnownColor() => ((IExtendedFormat)this).KnownColor;
	internal void SetKnownColor(ExcelColors value) => ((IExtendedFormat)this).KnownColor = value;
	internal Color GetColor() => ((IExtendedFormat)this).Color;
	internal void SetColor(Color value) => ((IExtendedFormat)this).Color = value;
	internal int GetRotation() => ((IExtendedFormat)this).Rotation;
	internal LineStyleType GetLeftBorderLineStyle() => ((IInternalAddtionalFormat)this).LeftBorderLineStyle;
	internal LineStyleType GetRightBorderLineStyle() => ((IInternalAddtionalFormat)this).RightBorderLineStyle;
	internal LineStyleType GetTopBorderLineStyle() => ((IInternalAddtionalFormat)this).TopBorderLineStyle;
	internal LineStyleType GetBottomBorderLineStyle() => ((IInternalAddtionalFormat)this).BottomBorderLineStyle;
	internal LineStyleType GetDiagonalUpBorderLineStyle() => ((IInternalAddtionalFormat)this).DiagonalUpBorderLineStyle;
	internal LineStyleType GetDiagonalDownBorderLineStyle() => ((IInternalAddtionalFormat)this).DiagonalDownBorderLineStyle;
	internal bool GetDiagonalUpVisible() => ((IInternalAddtionalFormat)this).DiagonalUpVisible;
	internal bool GetDiagonalDownVisible() => ((IInternalAddtionalFormat)this).DiagonalDownVisible;
}
