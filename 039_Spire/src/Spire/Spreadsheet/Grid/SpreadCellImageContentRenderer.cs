/*
 * Hosts an image cell as a Border whose background is the cell's Brush value. The renderer is
 * focusable and turns off recycling. Each style refresh resets padding, flow direction and border.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Spire.Spreadsheet.Cells;
using Spire.Linq;

namespace Spire.Spreadsheet.Grid
{
    class SpreadCellImageContentRenderer : GridVirtualizingCellRenderer<Border>
    {
        public SpreadCellImageContentRenderer()
        {
            this.IsFocusable = true;
            this.AllowRecycle = false;
        }
        internal override void RefreshCellStyle(Border templateElement, GridRenderStyleInfo settings)
        {
            base.RefreshCellStyle(templateElement, settings);
            Brush b = settings.CellValue as Brush;
            if (b != null)
            {
                Thickness margin = settings.TextMargins.ToThickness();
                // Two units are taken off each side margin and floored at zero, so a margin of 3
                // becomes 1 and a margin of 1 becomes 0.
                margin.Left = Math.Max(0, margin.Left - 2);
                margin.Right = Math.Max(0, margin.Right - 2);
                templateElement.Padding = margin;
                templateElement.Background = b;
                if (settings.FlowDirection == FlowDirection.RightToLeft)
                {
                    templateElement.FlowDirection = settings.FlowDirection;
                    // This matrix mirrors the content horizontally and shifts it right by the
                    // element's width, so the flipped brush stays inside the same bounds.
                    templateElement.LayoutTransform = new MatrixTransform(-1, 0, 0, 1, templateElement.Width, 0);
                }
                else
                {
                    templateElement.LayoutTransform = Transform.Identity;
                }
            }
            // The border is always removed, whether or not the value is a Brush.
            templateElement.BorderThickness = new Thickness(0);
        }
    }

}
