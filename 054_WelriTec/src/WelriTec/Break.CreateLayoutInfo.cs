// Written from its callers: the break as a layout item. Its size (ColumnBalancer.ComputeWrappedRectangle MeasureElementSize measures a
// break as IMeasurable, PictureLayouter.Layout through DocElement, then gives a column break the rest of the column's height): the
// break measures as its run, the break character in the format the readers give the break (Break.TextRange). Its layout data
// (the paragraph items' plain one) marks a page break as ending the page, which the column balancer reads once the break has
// fitted (ColumnBalancer.SplitElement: IsSplittable and the owner a Break).
using System.Drawing;

namespace WelriTec
{
	public partial class Break : DocElement
	{
		protected override void CreateLayoutInfo()
		{
			base.CreateLayoutInfo();
			if (m_breakType == WelriTec.Documents.BreakType.PageBreak)
			{
				aec.IsSplittable(true);
			}
		}

		SizeF DocElement.__nd4735e3a265e16eee03f5971(FontResolver painter)
		{
			return TextRange.Measure(painter);
		}
	}
}
