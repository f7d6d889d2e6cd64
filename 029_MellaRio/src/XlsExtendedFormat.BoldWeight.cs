// Written from its callers for XlsExtendedFormat (src/XlsExtendedFormat.AutomaticColor.cs): the rest of the
// Get<Name>() / Set<Name>(value) accessors its own calls reach the explicitly implemented interface properties by
// (CopyAlignment, CopyPattern, CopyProtection, the border line-style setters), the number format settings its twin
// ExtendedFormat2 gives, the workbook and borders its lists (XfCollection, StyleCollection) ask for, and the two font
// weights its constructors set (MS-XLS FONT bls: normal 400, bold 700).
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Spreadsheet;

internal partial class XlsExtendedFormat
{
	private int BoldWeight;

	private int NormalWeight;

	INumberFormat IExtendedFormat.NumberFormatSettings => workbook.InnerFormats.GetFormat(GetNumberFormatIndex());

	internal XlsWorkbook GetParentWorkbook() => workbook;

	internal IBorders GetBorders() => ((IExtendedFormat)this).Borders;

	internal void SetHorizontalAlignment(HorizontalAlignType value) => ((IExtendedFormat)this).HorizontalAlignment = value;
	internal void SetVerticalAlignment(VerticalAlignType value) => ((IExtendedFormat)this).VerticalAlignment = value;
	internal void SetWrapText(bool value) => ((IExtendedFormat)this).WrapText = value;
	internal void SetIndentLevel(int value) => ((IExtendedFormat)this).IndentLevel = value;
	internal void SetRotation(int value) => ((IExtendedFormat)this).Rotation = value;
	internal ReadingOrderType GetReadingOrder() => ((IExtendedFormat)this).ReadingOrder;
	internal void SetReadingOrder(ReadingOrderType value) => ((IExtendedFormat)this).ReadingOrder = value;
	internal void SetFillPattern(ExcelPatternType value) => ((IExtendedFormat)this).FillPattern = value;
	internal bool GetFormulaHidden() => ((IExtendedFormat)this).FormulaHidden;
	internal void SetFormulaHidden(bool value) => ((IExtendedFormat)this).FormulaHidden = value;
	internal void SetLocked(bool value) => ((IExtendedFormat)this).Locked = value;
	internal OColor GetTopBorderColor() => ((IInternalAddtionalFormat)this).TopBorderColor;
	internal OColor GetBottomBorderColor() => ((IInternalAddtionalFormat)this).BottomBorderColor;
	internal OColor GetLeftBorderColor() => ((IInternalAddtionalFormat)this).LeftBorderColor;
	internal OColor GetRightBorderColor() => ((IInternalAddtionalFormat)this).RightBorderColor;
	internal OColor GetDiagonalBorderColor() => ((IInternalAddtionalFormat)this).DiagonalBorderColor;
}
