/*
 * A break-line layout span with no content whose only state is a width. SpanWidth and SpanHeight
 * report 0, while SpanWidthValue and the ILayoutSpan width getter return the width last set.
 */
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

namespace LanvoDex.General.Paper.Drawing.Rendering.Geometry.Layout
{
	internal class LayoutItem2 : ILayoutSpan
	{
		public DocumentNode Content()
		{
			return null;
		}

		public double SpanWidth()
		{
			return 0.0;
		}

		public double SpanWidthValue()
		{
			return this.spanWidth;
		}

		double ILayoutSpan.GetSpanWidth()
		{
			return this.SpanWidthValue();
		}

		public double SpanHeight()
		{
			return 0.0;
		}

		public BasicLayoutSpanType SpanType()
		{
			return BasicLayoutSpanType.BreakLine;
		}

		public LayoutContent Content3()
		{
			return null;
		}

		public void SetSpanWidth(double A_0)
		{
			this.spanWidth = A_0;
		}

		/// <summary>
		/// Height is not stored, so SpanHeight stays 0 whatever is passed.
		/// </summary>
		public void SetSpanHeight(double A_0)
		{
		}

		private double spanWidth;
	}
}
