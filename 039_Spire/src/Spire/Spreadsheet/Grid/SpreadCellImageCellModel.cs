/*
 * Cell model that turns an image name into a BitmapImage cell value for the image cell renderer to
 * draw.
 */
using System;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Controls;
using Spire.Linq;
using Spire.Spreadsheet.Cells;

namespace Spire.Spreadsheet.Grid
{
    class SpreadCellImageCellModel : SpreadCellModel<SpreadCellImageCellRenderer>
    {
        public override bool ApplyImageValue(GridStyleInfo style, string imgname, int rowIndex)
        {
            // A null or empty name clears the value so nothing is drawn; any other name is
            // appended to a fixed relative resource path.
            if (imgname == null || imgname == "")
                style.CellValue = null;
            else
                style.CellValue = new System.Windows.Media.Imaging.BitmapImage(new Uri("/GridPopupDemo;component/res/" + imgname, UriKind.Relative));
            return true;
        }
    }
}
