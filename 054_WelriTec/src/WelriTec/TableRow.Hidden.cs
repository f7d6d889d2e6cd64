// Written from its callers (TableLayoutEngine.Layout: hidden rows are stepped over): the row's
// hidden flag is its format's (RowFormat.IsHidden, w:trPr w:hidden). Key 4380, which the out mirror RowFormatInfo reads as
// Hidden, is the row's right-to-left flag (RowFormat.Bidi): the binary row readers and writers set and write it under sprmTFBiDi.
using WelriTec.Formatting;

namespace WelriTec
{
	public partial class TableRow
	{
		internal bool Hidden
		{
			get { return RowFormat.IsHidden; }
		}
	}
}
