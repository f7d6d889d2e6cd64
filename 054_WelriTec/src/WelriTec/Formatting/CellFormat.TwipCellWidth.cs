// Written from its callers (RtfDocumentReader.RebuildParagraphs FinishTableRow, .RowAndCellFormats CopyCellFormat; the docx readers' cell autofit).
namespace WelriTec.Formatting
{
	public partial class CellFormat
	{
		/// <summary>
		/// The cell width in twips the RTF readers derive from two \cellx edges (like Cellx, reading state).
		/// </summary>
		internal int TwipCellWidth { get; set; }

		/// <summary>
		/// The unit of the RTF preferred cell width (\clftsWidthN) and its raw value (\clwWidthN: fiftieths of a percent
		/// or twips); IsRtfCellwidthCalc is set once the reader has turned the raw value into CellScaling (percent) or
		/// the cell width (points).
		/// </summary>
		internal WidthType RtfCellWidthType { get; set; }

		internal float RtfCellWidth { get; set; }

		internal bool IsRtfCellwidthCalc { get; set; }

		/// <summary>
		/// The preferred width of the cell in percent of the table width.
		/// </summary>
		internal float CellScaling { get; set; }

		/// <summary>
		/// Whether the cell fits its width to its content (autofit).
		/// </summary>
		public bool IsAutoResized { get; set; }
	}
}
