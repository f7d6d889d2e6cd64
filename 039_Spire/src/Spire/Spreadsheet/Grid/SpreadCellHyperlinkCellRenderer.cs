using System;
using System.Diagnostics;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Text.RegularExpressions;
using System.Windows;
using Spire.Spreadsheet.Cells;

namespace Spire.Spreadsheet.Grid
{
    internal class SpreadCellHyperlinkCellRenderer : GridVirtualizingCellRenderer<ContentControl>
    {
        public SpreadCellHyperlinkCellRenderer() 
        {
            this.AllowRecycle                              = true;
            this.AllowKeepAliveOnlyCurrentCell             = true;
            this.IsControlTextShown                        = true;
            this.SupportsRenderOptimization                = false;
        }
        

        protected override ContentControl CreateCellContent(ArrangeCellArgs e, GridRenderStyleInfo style)
        {
            var contentControl = new ContentControl();
            var hyperlink      = new Hyperlink(); DetachClickHandler(hyperlink);
            var runtxt         = new Run();
          
            var font           = style.Font;
            runtxt.FontFamily  = font.FontFamily;
            runtxt.FontSize    = font.FontSize;
            runtxt.FontStretch = font.FontStretch;
            runtxt.FontStyle   = font.FontStyle;
            runtxt.FontWeight  = font.FontWeight;
            runtxt.Text        = style.CellValue.ToString();
            hyperlink.Inlines.Add(runtxt);

            if (style.CellValue2 != null || style.CellValue != null)
            {
                string str = style.CellValue2 != null ? style.CellValue2.ToString() : style.CellValue != null ? style.CellValue.ToString() : string.Empty;
                string pattern = "";
                string str2 = str;
                if (Regex.IsMatch(str2, pattern))
                    hyperlink.NavigateUri = new Uri(str2);
            }

            AttachClickHandler(hyperlink);
            contentControl.Background = style.Background;
            contentControl.Content = hyperlink;

            return contentControl;
        }

        internal override void RefreshCellStyle(ContentControl cellControl, GridRenderStyleInfo style)
        {
            base.RefreshCellStyle(cellControl, style);
            this.DetachSelectionHandler(cellControl);

            var hyperlink = new Hyperlink();
            var runtxt = new Run();

            var font = style.Font;
            runtxt.FontFamily = font.FontFamily;
            runtxt.FontSize = font.FontSize;
            runtxt.FontStretch = font.FontStretch;
            runtxt.FontStyle = font.FontStyle;
            runtxt.FontWeight = font.FontWeight;
            runtxt.Text = style.CellValue.ToString();
            hyperlink.Inlines.Add(runtxt);

            if (style.CellValue2 != null || style.CellValue != null)
            {
                string str = style.CellValue2 != null ? style.CellValue2.ToString() : style.CellValue != null ? style.CellValue.ToString() : string.Empty;
                string pattern = "";
                string str2 = str;
                if (Regex.IsMatch(str2, pattern))
                    hyperlink.NavigateUri = new Uri(str2);
            }

            AttachClickHandler(hyperlink); 
            cellControl.Background = style.Background;
            cellControl.Content = hyperlink;
#if !MOBILE
            if (style.FlowDirection == System.Windows.FlowDirection.RightToLeft)
            {
                cellControl.FlowDirection     = style.FlowDirection;
                cellControl.LayoutTransform   = new System.Windows.Media.MatrixTransform(-1, 0, 0, 1, cellControl.Width, 0);
            }
            else
                cellControl.LayoutTransform   = System.Windows.Media.Transform.Identity;
#endif
        }

        protected void AttachClickHandler(Hyperlink hyperlink)
        {
            hyperlink.Click += this.HandleHyperlink;
        }

        
        protected void DetachClickHandler(Hyperlink hyperlink)
        {
            hyperlink.Click -= this.HandleHyperlink;
        }

        private void HandleHyperlink(object sender, RoutedEventArgs e)
        {
            var hyperlink = sender as Hyperlink;

            if (!HasCurrentCellState)
                return;

            string path = CurrentStyle.CellValue2 != null ? CurrentStyle.CellValue2.ToString() : string.Empty;

            if (hyperlink.NavigateUri == null && path.Contains(""))
            {
                this.GridControl.Focus();

                //CellIndex from Hyperlink
                string sheetpath = path.Substring(0, path.IndexOf('!'));
                string cellIndex = path.Substring((path.IndexOf('!')) + 1);

                int rowIndex    = ConvertToRowIndex(cellIndex);
                int columnIndex = GetColumnIndex(cellIndex);

                var CellReequestNavigateArgs = new CellRequestNavigateEventArgs(sheetpath, rowIndex, columnIndex);
                this.GridControl.Model.OnRequestNavigate(CellReequestNavigateArgs);
                return;
            }

            var requestNavigateArgs = new CellRequestNavigateEventArgs(hyperlink.NavigateUri);
            this.GridControl.Model.OnRequestNavigate(requestNavigateArgs);
            if (requestNavigateArgs.Handled)
                return;

            if (hyperlink != null && hyperlink.NavigateUri != null)
            {
                Process.Start(new ProcessStartInfo(hyperlink.NavigateUri.AbsoluteUri));
                return;
            }

            if (path != string.Empty)
                Process.Start(new ProcessStartInfo(path));
        }

        private int ConvertToRowIndex(string path)
        {
	        int result, i = 0;

	        while(i < path.Length && Char.IsLetter(path[i]))
		        i++;

	        if(i < path.Length && int.TryParse(path.Substring(i), out result))
                return result;

	        return -1; 
        }

        /// <summary>
        /// Convert Column Alphabet to column number
        /// </summary>
        public int GetColumnIndex(string columnName)
        {
	        int result = 0, i = 0;

	        columnName = columnName.ToUpper();

	        while(i < columnName.Length && Char.IsLetter(columnName[i]))
	        {
                result = result * 26 + columnName[i] - 65 + 1;
		        i++;
	        }

	        return result;
        }
    }
}
