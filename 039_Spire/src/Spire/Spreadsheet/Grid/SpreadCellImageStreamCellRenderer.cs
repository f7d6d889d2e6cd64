/*
 * Draws a cell whose value is a byte array of encoded image data. It decodes the bytes into a
 * BitmapImage through a memory stream and draws it over the cell rectangle adjusted by the text
 * margins.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Controls.Primitives;
using System.IO;
using System.Windows.Media.Imaging;
using Spire.Linq;
using Spire.Spreadsheet.Cells;
namespace Spire.Spreadsheet.Grid
{
    class SpreadCellImageStreamCellRenderer : SpreadCellRendererBase
    {
        protected override void DrawCell(DrawingContext dc, RenderCellArgs ctx, GridRenderStyleInfo style)
        {
            Rect rect;
            var imagebytes = style.CellValue as byte[];
            // A null value, a non-array value or an empty array draws nothing.
            if (imagebytes == null) return;
          
            if (imagebytes.Length == 0) return;
                BitmapImage bitmap = new BitmapImage();
                // StreamSource has to be set between BeginInit and EndInit, which is where
                // decoding takes place.
                bitmap.BeginInit();
                MemoryStream ms = new MemoryStream(imagebytes);
                ms.Seek(0, SeekOrigin.Begin);
                bitmap.StreamSource = ms;
                bitmap.EndInit();
               
                Thickness margin = style.TextMargins.ToThickness();
                rect = ctx.Inflate(ctx.CellRect, margin);
            

                dc.DrawImage(bitmap, rect);
            if (style.FlowDirection == FlowDirection.RightToLeft)
            {
                dc.PushTransform(new ScaleTransform(-1, 1, rect.X + (rect.X - rect.Width) / 2, rect.Y + (rect.Y - rect.Height) / 2));
            }

        }
    }

}
