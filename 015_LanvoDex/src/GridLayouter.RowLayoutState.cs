/*
 * Holds the outcome of laying out one grid row: a flag that is true only when every drawn cell
 * finished, and the rectangle the row covered, which starts as an empty rectangle.
 */
using System.Drawing;

internal partial class GridLayouter
{
	internal class RowLayoutState
	{
		private bool finished;

		private RectangleF bounds;

		[System.Runtime.CompilerServices.SpecialName]
		public bool IsFinished()
		{
			return finished;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public void SetFinished(bool value)
		{
			finished = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public RectangleF GetBounds()
		{
			return bounds;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public void SetBounds(RectangleF value)
		{
			bounds = value;
		}

		public RowLayoutState()
		{
			bounds = default(RectangleF);
		}
	}
}
