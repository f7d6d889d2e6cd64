// Written from its callers for the table layouter (TableLayoutEngine.MeasureContentHeight GetColumnOffsets; the out renderings
// TableLayoutEngine.12 and TableLayouter.5 read it the same way): the table's sorted column edges, kept on the table once worked
// out so the next call returns them as they are (an empty list until then).
using System.Collections;

namespace WelriTec
{
	public partial class Table
	{
		private ArrayList offsets = new ArrayList();

		internal ArrayList Offsets
		{
			get { return offsets; }
			set { offsets = value; }
		}
	}
}
