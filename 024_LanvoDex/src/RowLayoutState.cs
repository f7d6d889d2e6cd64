/*
 * Carries DrawRow's result for one row: whether every cell was fully drawn and the bounds covered
 * while drawing.
 */
using System.Drawing;

internal partial class GridLayouter
{
    internal partial class RowLayoutState
    {
        public bool IsRowFinished
        {
            get { return overflow; }
            set { overflow = value; }
        }

        public RectangleF Bounds
        {
            get { return bounds; }
            set { bounds = value; }
        }

        public RowLayoutState()
        {
            bounds = default(RectangleF);
        }
    }
}
