using System;
using System.Collections.Generic;
using System.Xml.Serialization;

using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

namespace com.spire.pdfviewer
{
    /// <summary>
    /// It provides PDF page layout calculation method.
    /// </summary>
    internal class RectangleTiler
    {
        /// <summary>
        /// Calculates the layout for displaying an aggregated region.
        /// </summary>
        /// <param name="region">Region of pdf page.</param>
        /// <param name="pageSize">Size of pdf page.</param>
        /// <returns>PDF page position and size list.</returns>
        internal List<RectangleF> SplitIntoTiles(RectangleF region, RectangleF pageSize)
        {
            // Initializes PDF page coordinate values.
            List<RectangleF> pageBounds = new List<RectangleF>();
            // Tile origins are relative to the region, not its X/Y: the first tile always starts
            // at (0,0), and only region.Width and region.Height are used.
            float num2 = 0;
            int rowIndex = 0;

            // Cycle through the number of lines.
            while (rowIndex < Math.Ceiling(region.Height / pageSize.Height))
            {
                // x restarts at zero for each row, so every row has the same column count.
                float num = 0;
                int colIndex = 0;
                // Cycle through the number of columns.
                while (colIndex < Math.Ceiling(region.Width / (pageSize.Width)))
                {
                    // Calculate the rectangle of this PDF page.
                    pageBounds.Add(new RectangleF(num, num2,
                             Math.Min(region.Width - num, pageSize.Width), Math.Min(region.Height - num2, pageSize.Height)));
                    
                    // Update the x value of the coordinate.
                    num = num + pageSize.Width;
                    colIndex++;
                }
                
                // Update the y-value of the coordinate.
                num2 = num2 + pageSize.Height;
                rowIndex++;
            }
            // Tiles are listed row by row, left to right. A 250x150 region with 100x100 pages
            // gives 3x2 tiles, the last column 50 wide and the bottom row 50 high.
            return pageBounds;
        }
    }
}
