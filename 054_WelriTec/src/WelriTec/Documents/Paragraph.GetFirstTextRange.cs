// Written from its callers (TableLayoutEngine.ComputeCellWidths, which measures a vertical cell by it, and
// PageLayoutCalculator.DrawPage, which measures the paragraph's first word by it; twins TableCellLayout.r358, SectionPager,
// LayoutEngine.3): the paragraph's first text range, null when it holds none (the callers then measure the
// paragraph mark).
using WelriTec.Fields;

namespace WelriTec.Documents
{
	public partial class Paragraph
	{
		internal TextRange GetFirstTextRange()
		{
			foreach (DocumentObject item in Items)
			{
				if (item is TextRange)
				{
					return (TextRange)item;
				}
			}
			return null;
		}
	}
}
