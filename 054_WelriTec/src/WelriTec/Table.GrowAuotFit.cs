// Written from its callers (the docx writers DocxPackageWriter.15/.WriteTable, DocumentFieldWriter.16,
// DocumentExporter.17 and 055 spr_.14, the grid helper 055 TableGridLayout and the readers ShapeXmlReader.13 and
// DocumentXmlReader_ClipboardContentHandler): the widths of the table's grid columns (w:gridCol w:w, in twips) as the
// docx readers keep them, the list under key 5103 of the table format (DocxReader.ReadTable sets it, DocxReader.ReadRowLayout fills it);
// and, for the table layout (TableLayoutEngine.PlaceRectangleHorizontally, the twins TableLayoutEngine.17/.16.2, TableRowLayout.15/.17,
// TableCellLayout.11/.12, FloatingTableLayout.13/.15), GrowAuotFit: the document's compatibility option GrowAutoFit.
using System.Collections;
using WelriTec.Documents;

namespace WelriTec
{
	public partial class Table
	{
		/// <summary>
		/// The grid column widths the reader kept (twips); an empty list when no reader set them, so the writers fall
		/// back to <see cref="TableGrid" />.
		/// </summary>
		internal ArrayList _ColumnWidths
		{
			get
			{
				ArrayList widths = TableFormat.GetPropertyValue(5103) as ArrayList;
				return widths != null ? widths : new ArrayList();
			}
		}

		/// <summary>
		/// Whether an auto-fit table may grow past the width available to it: the document's compatibility option
		/// GrowAutoFit (w:growAutofit, ECMA-376), as the docx readers set it.
		/// </summary>
		internal bool GrowAuotFit
		{
			get { return Document.Settings.GetCompatibilityOptions().GetOption(CompatibilityOptions.GrowAutoFit); }
		}
	}
}
