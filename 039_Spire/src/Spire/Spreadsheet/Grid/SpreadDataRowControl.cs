/*
 * Copies this control's visual properties onto a grid style, so a WPF control and its styling can
 * serve as the source of cell appearance; overrides extend ApplyStyle.
 */
namespace Spire.Spreadsheet.Grid
{
    internal class SpreadDataRowControl : System.Windows.Controls.Control
    {

        /// <summary>
        /// Default constructor.
        /// </summary>
        public SpreadDataRowControl()
        {
        }

        /// <summary>
        /// style and its Font and Borders must be non-null; every listed value is overwritten on
        /// each call.
        /// </summary>
        public virtual void ApplyStyle(GridStyleInfo style)
        {
            style.Background = Background;
            style.Foreground = Foreground;
            style.Font.FontFamily = FontFamily;
            style.Font.FontSize = FontSize;
            style.Font.FontStretch = FontStretch;
            style.Font.FontStyle = FontStyle;
            style.Font.FontWeight = FontWeight;
            style.FlowDirection = FlowDirection;
            style.Padding = new Spire.Spreadsheet.Cells.CellMarginsInfo(Padding);
            style.Tag = Tag;
            style.ToolTip = ToolTip;
            style.VerticalAlignment = VerticalAlignment;
            style.HorizontalAlignment = HorizontalAlignment;
            // Each side gets its own Pen with the shared BorderBrush; for BorderThickness 1,2,1,2
            // (left, top, right, bottom) the top and bottom pens are 2 wide and the sides 1.
            style.Borders.Top = new System.Windows.Media.Pen(BorderBrush, BorderThickness.Top);
            style.Borders.Left = new System.Windows.Media.Pen(BorderBrush, BorderThickness.Left);
            style.Borders.Bottom = new System.Windows.Media.Pen(BorderBrush, BorderThickness.Bottom);
            style.Borders.Right = new System.Windows.Media.Pen(BorderBrush, BorderThickness.Right);
        }
    }
}
