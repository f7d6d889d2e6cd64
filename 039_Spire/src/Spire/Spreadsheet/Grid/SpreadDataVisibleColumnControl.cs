/*
 * Column control that applies styles exactly as its base row control does.
 */
namespace Spire.Spreadsheet.Grid
{
    internal class SpreadDataVisibleColumnControl : SpreadDataRowControl
    {
        public SpreadDataVisibleColumnControl()
        { }

        public override void ApplyStyle(GridStyleInfo style)
        {
            base.ApplyStyle(style);
        }
    }
}
