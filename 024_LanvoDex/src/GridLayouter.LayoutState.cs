/*
 * Holds DrawRow's result: acgo says whether the row finished on this page, and acgp holds the
 * drawn bounds, starting empty.
 */
using System.Drawing;

internal partial class GridLayouter
{
	internal partial class LayoutState
	{
		public bool IsFinished()
		{
			return this.acgo;
		}

		public void SetFinished(bool value)
		{
			this.acgo = value;
		}

		public RectangleF GetBounds()
		{
			return this.acgp;
		}

		public void SetBounds(RectangleF value)
		{
			this.acgp = value;
		}

		public LayoutState()
		{
			this.acgp = default(RectangleF);
		}
	}
}
