/*
 * Draws a cell's value as an image. DrawCell picks a path by the value's runtime type: a
 * DrawingBrush is painted onto a laid-out Border, and any Visual is rasterised to a bitmap the
 * size of the cell. Both paths, and BitmapImage values, end in the ImageSource overload. That
 * overload alone applies image size, margins, clipping to the cell and alignment before drawing.
 * The two overrides at the end scroll the current cell into view when its UI element is cleared or
 * removed.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Imaging;
using Spire.Linq;
using Spire.Spreadsheet.Cells;

namespace Spire.Spreadsheet.Grid
{
    class SpreadCellImageCellRenderer : SpreadCellRendererBase
    {
        /// <summary>
        /// Wraps the brush in a Border sized to the cell so it can go through the Visual overload,
        /// since a Border is a Visual.
        /// </summary>
        private void DrawImageVisual(DrawingContext dc, DrawingBrush drawingBrush, RenderCellArgs ctx, GridRenderStyleInfo style)
        {
            Border borderTemplate = new Border();
            borderTemplate.Width = ctx.CellRect.Width;
            borderTemplate.Height = ctx.CellRect.Height;
            Border cachedBorderTemplate = borderTemplate;

            // Measure, Arrange and UpdateLayout give the Border a real layout size before it is
            // rendered into a bitmap; an unarranged element would render with no size.
            cachedBorderTemplate.Measure(new System.Windows.Size(ctx.CellRect.Width, ctx.CellRect.Height));
            cachedBorderTemplate.Arrange(ctx.CellRect);
            cachedBorderTemplate.UpdateLayout();
            cachedBorderTemplate.Background = drawingBrush;
            DrawImageVisual(dc, cachedBorderTemplate, ctx, style);
        }
        private void DrawImageGroup(DrawingContext dc, DrawingGroup group)
        {
            if (group == null) return;
            group.Children.ForEach(im => { if (im is DrawingGroup) DrawImageGroup(dc, im as DrawingGroup); dc.DrawDrawing(im); });

        }
        protected override void DrawCell(DrawingContext dc, RenderCellArgs ctx, GridRenderStyleInfo style)
        {
            // A cell that already hosts live UI elements shows its own content, so nothing is
            // painted underneath.
            if (ctx.CellUIElements != null)
                return;
            // The DrawingBrush check must come first because a brush is not a Visual and would
            // otherwise fall through every branch.
            DrawingBrush drawingbrush = style.CellValue as DrawingBrush;
            if (drawingbrush != null)
            {
                DrawImageVisual(dc, drawingbrush, ctx, style);
                return;
            }
            Visual v = style.CellValue as Visual;
            if (v != null)
            {
                DrawImageVisual(dc, v, ctx, style);
                return;
            }
            var bitmap = style.CellValue as BitmapImage;
            if (bitmap != null)
                DrawImageVisual(dc, bitmap, ctx, style);
        }
        private void DrawImageVisual(DrawingContext dc, Visual visual, RenderCellArgs ctx, GridRenderStyleInfo style)
        {
            // The cell size is truncated to whole pixels, so a 80.6 wide cell gives an 80 pixel
            // bitmap; at 96 DPI one pixel equals one device-independent unit.
            RenderTargetBitmap rtb = new RenderTargetBitmap((int)ctx.CellRect.Width, (int)ctx.CellRect.Height, 96, 96, PixelFormats.Default);
            rtb.Render(visual);
            DrawImageVisual(dc, rtb, ctx, style);
        }
        private void DrawImageVisual(DrawingContext dc, ImageSource source, RenderCellArgs ctx, GridRenderStyleInfo style)
        {
            Rect rect = ctx.CellRect;
            // Explicit image width or height replaces the cell's size, while the top-left corner
            // stays at the cell's corner.
            if (style.HasImageWidth)
                rect.Width = style.ImageWidth;
            if (style.HasImageHeight)
                rect.Height = style.ImageHeight;

            Rect r = new Rect(rect.X, rect.Y, rect.Width, rect.Height);
            Rect r2 = ctx.Inflate(r, style.TextMargins.ToThickness());
            // Intersecting with the cell rectangle keeps the image from spilling into neighbouring
            // cells.
            Rect rectClip = Rect.Intersect(r2, ctx.CellRect);
            r = rectClip;
            // Example: cell width 100 and clipped width 60 give a Center shift of 20 and a Right
            // shift of 40. An image as wide as the cell is not shifted. Left pins the image one
            // unit in from the cell edge, and Stretch fills the full cell width.
            switch (style.HorizontalAlignment)
            {
                case System.Windows.HorizontalAlignment.Left:
                    r.X = ctx.CellRect.X + 1;
                    break;
                case System.Windows.HorizontalAlignment.Center:
                    r.X += ((ctx.CellRect.Width) > r.Width ? (ctx.CellRect.Width - r.Width) / 2 : 0);
                    break;
                case System.Windows.HorizontalAlignment.Right:
                    r.X += ((ctx.CellRect.Width) > r.Width ? (ctx.CellRect.Width - r.Width) : 0);
                    break;
                case System.Windows.HorizontalAlignment.Stretch:
                    r.Width = ctx.CellRect.Width;
                    break;
            }

            switch (style.VerticalAlignment)
            {
                // Top pins the image to the cell's top with no offset, unlike Left's one-unit
                // inset; the other cases mirror the horizontal arithmetic.
                case System.Windows.VerticalAlignment.Top:
                    r.Y = ctx.CellRect.Y;
                    break;
                case System.Windows.VerticalAlignment.Center:
                    r.Y += ((ctx.CellRect.Height) > r.Height ? (ctx.CellRect.Height - r.Height) / 2 : 0);
                    break;
                case System.Windows.VerticalAlignment.Bottom:
                    r.Y += ((ctx.CellRect.Height) > r.Height ? (ctx.CellRect.Height - r.Height) : 0);
                    break;
                case System.Windows.VerticalAlignment.Stretch:
                    r.Height = ctx.CellRect.Height;
                    break;
            }
            dc.DrawImage(source, r);
        }
        protected override void ClearCellUIElement()
        {
            // The scroll happens only when no UI element is current.
            if (CurrentCellUIElement == null)
                GridControl.ScrollInView(CellRowColumnIndex);
        }
        protected override void RemoveCellUIElement()
        {
            GridControl.ScrollInView(CellRowColumnIndex);

        }
    }

}
