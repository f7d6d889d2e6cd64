// Written from its callers for the HTML writer (CharacterFormatSerializer.Tables) and the docx row writer
// (DocxPackageWriter.13.3, out as a repeat of .WriteCellWidth): the binary row descriptor (TAP, TableLayout) a row keeps from a .doc or RTF load, the one the
// .doc writer renderings reuse (DocumentExporter.5.3 reads it as TableLayout); the writers read its header-row flag.
namespace WelriTec.Formatting
{
	public partial class RowFormat
	{
		/// <summary>
		/// The row's binary descriptor as loaded, or null (no built reader sets it yet).
		/// </summary>
		internal global::TableLayout RowDescriptor { get; set; }
	}
}
