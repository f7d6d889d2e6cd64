// Written from its callers (the docx table writer DocxPackageWriter.WriteCellFormat CalculateCellSpan; the
// out renderings DocumentFieldWriter.12, DocxPackageWriter.11, 055 DocxWriter.2 keep the same number): the number of
// grid columns the writer worked out the cell spans, kept on the cell so the next cell of the row starts after them.
namespace WelriTec
{
	public partial class TableCell
	{
		internal int CalculatedGridSpan { get; set; }
	}
}
