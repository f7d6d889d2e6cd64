// Rest of XlsExtendedFormat (src/XlsExtendedFormat.2.cs): the fields its members read and set, which no rendering of the
// class declares - the XF record it wraps, its workbook, the colour objects made from the record's colour indexes
// (CreateColorObjects), the gradient fill and the index in the workbook's format list.
using MellaRio;
using MellaRio.Core.Spreadsheet;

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
}
