// Written from its callers (the WordML table-grid writer TableGridWriter.WriteTableColumns; the
// renderings TableGridSerializer, 055 TableFormatWriter and RtfTableGridHelper name it too): the row/table format as
// revised, the format the tracked change (FormatRevision) holds; the format itself when it carries no change, as the
// callers read it on every table and fill it on every cell whether or not a change is tracked.
namespace WelriTec.Formatting
{
	public partial class RowFormat
	{
		internal RowFormat RevisedPr
		{
			get { return FormatRevision != null ? (RowFormat)FormatRevision.GetFormat() : this; }
		}
	}
}
