/*
 * Moves grid cell contents between a GridModel and text or spreadsheet markup, in both directions.
 * ExportText and GetCellText turn chosen cells into delimiter-separated lines, and ClearCell can
 * blank the exported cells. CopyToClipboard builds markup from BuildPrefix, FormatStyle,
 * BuildSuffix and FormatCell and places it on the system clipboard. ImportXml reads values and
 * font and fill styles back from such XML, while PasteText and MeasureText parse delimited text
 * and TrySetCell writes each value. Every path goes through the shared Model and the TabDelimiter
 * setting and ends by invalidating and updating the model's views.
 */
namespace Spire.Spreadsheet.Grid
{
    using System;
    using System.Linq;
    using System.Text;
    using System.Data;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Xml;
    using System.Xml.XPath;
    using System.IO;

    using Spire.Spreadsheet.Cells;

    /// <summary>
    /// Encapsulate the TextDataExchange
    /// </summary>
    internal class GridModelTextDataExchange : IDisposable
    {
        #region Variables

        /// <summary>
        /// Grid whose cells are read and written; every method dereferences it, so it must be set
        /// before any export or paste.
        /// </summary>
        private GridModel m_model;

        /// <summary>
        /// Backing store for TabDelimiter; the constructor replaces this empty initial value with a
        /// tab.
        /// </summary>
        private string m_tabDelimiter = string.Empty;

        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets a Model getter/setter to allow the text exchange class to reference the current model.
        /// </summary>
        public GridModel Model
        {
            get
            { return m_model; }
            set
            { m_model = value; }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Instantiates the text exchange class
        /// and sets the local Model member to the passed parameter.
        /// </summary>
        /// <param name="gridModel"></param>
        public GridModelTextDataExchange(GridModel gridModel)
        {
            this.Model = gridModel;
            // Tab is the default cell separator; PasteText and MeasureText use only the first
            // character of whatever is set here.
            this.TabDelimiter = "\t";
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or Sets the delimiter placed between cells when text is exchanged.
        /// "\t" is the default value.
        /// </summary>
        public string TabDelimiter
        {
            get
            { return m_tabDelimiter; }
            set
            { m_tabDelimiter = value; }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Exports the contents of the given ranges as delimited text.
        /// </summary>
        /// <param name="dataString"></param>
        /// <param name="rangeList"></param>
        /// <param name="rowCount"></param>
        /// <param name="columnCount"></param>
        /// <param name="ignoreRowStyle"></param>
        /// <returns></returns>
        public virtual bool ExportText(out string dataString,
                                           GridRangeInfoList rangeList,
                                           out int rowCount,
                                           out int columnCount,
                                           bool ignoreRowStyle)
        {
            StringBuilder dataStrBuilder;
            string tempString = string.Empty;
            string tabDelimiter = string.Empty;
            int i, j;
            bool newLine = true;

            // Row extents and column extents are taken separately, so the output grid is every
            // listed row crossed with every listed column.
            GridRangeInfoList cellRange = rangeList.GetCells(GridRangeInfoType.Cells | GridRangeInfoType.Rows);
            GridRangeInfoList colRange = rangeList.GetCols(GridRangeInfoType.Cells | GridRangeInfoType.Cols);

            // Get the Maximum Height and Width
            int maxHeight = cellRange.Cast<GridRangeInfo>().Sum(new Func<GridRangeInfo, int>(Height));
            int maxWidth = colRange.Cast<GridRangeInfo>().Sum(new Func<GridRangeInfo, int>(Width));

            dataStrBuilder = new StringBuilder();

            rowCount = 0;
            columnCount = 0;

            if (this.TabDelimiter != string.Empty)
                tabDelimiter = this.TabDelimiter;

            // Outer loops walk each row of every row range, and inner loops walk each column of
            // every column range; for a range covering rows 2-3 and columns 1-2 holding a, b, c,
            // d, the result is "a\tb" then a line break then "c\td", with rowCount 2 and
            // columnCount 2.
            for (i = 0; i < cellRange.Count; i++)
            {
                for (j = cellRange[i].Top; j <= cellRange[i].Bottom; j++)
                {
                    // The line break goes before every row except the first, so the text never
                    // ends with a trailing newline.
                    if (rowCount > 0)
                        dataStrBuilder.Append(System.Environment.NewLine);

                    columnCount = 0;
                    // newLine stays true until a cell that belongs to rangeList is written, so no
                    // delimiter is placed before a row's first exported value.
                    newLine = true;
                    for (int k = 0; k < colRange.Count; k++)
                    {
                        for (int m = colRange[k].Left; m <= colRange[k].Right; m++)
                        {
                            if (!newLine)
                                dataStrBuilder.Append(tabDelimiter);

                            tempString = this.GetCellText(j, m);
                            // Cells inside the crossed row and column grid but outside rangeList
                            // produce no text, yet they still count toward columnCount.
                            if (rangeList.Contains(GridRangeInfo.Cell(j, m)))
                            {
                                // Leading and trailing whitespace is trimmed from each exported
                                // value before it is appended.
                                StringBuilder strBuilderLocal = new StringBuilder(tempString);
                                tempString = strBuilderLocal.ToString().Trim();
                                dataStrBuilder.Append(tempString);
                                newLine = false;
                                // Each exported cell goes through ClearCell, which decides from
                                // ignoreRowStyle and the options whether its text is blanked.
                                ClearCell(j, m, ignoreRowStyle);
                            }
                            columnCount++;
                        }
                    }
                    rowCount++;
                }
            }

            // Every source range is invalidated so that views redraw any cells that ClearCell
            // emptied.
            foreach (GridRangeInfo range in rangeList)
                this.Model.InvalidateViewsForRange(range);

            this.Model.UpdateViews(true);
            dataString = dataStrBuilder.ToString();

            return true;
        }

        /// <summary>
        /// Clears the text of an exported cell when requested and the CutCell option is not set.
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <param name="colIndex"></param>
        /// <param name="ignoreRowStyle"></param>
        public virtual void ClearCell(int rowIndex, int colIndex, bool ignoreRowStyle)
        {
            // Text is blanked only when the caller passes ignoreRowStyle and the CutCell bit is
            // absent from CopyPasteOption; otherwise the cell keeps its contents.
            if (ignoreRowStyle &&
                (this.Model.Options.CopyPasteOption & CopyPaste.CutCell) != CopyPaste.CutCell)
            {
                GridStyleInfo style = this.Model[rowIndex, colIndex];
                style.SetText(string.Empty);
            }
        }

        /// <summary>
        /// Export the Selected Ranges Contents to the Clipboard.
        /// </summary>
        /// <returns></returns>
        public virtual bool CopyToClipboard(out string dataString,
                                               GridRangeInfoList rangeList,
                                               out int rowCount,
                                               out int columnCount,
                                              bool ignoreHiddenInformation)
        {
            int rows;
            int cols;
            int top;
            int left;
            int right;
            int bottom;

            // The out parameters start at null and zero; rowCount and columnCount are never
            // assigned after this, so callers always receive zero for both.
            dataString = null;

            rowCount = 0;
            columnCount = 0;

            rangeList.GetCells(GridRangeInfoType.Cells | GridRangeInfoType.Rows);
            rangeList.GetCols(GridRangeInfoType.Cells | GridRangeInfoType.Cols);

            // Only the first range's bounding box is copied, so rangeList must hold at least one
            // range; any further ranges are left out.
            top = rangeList[0].Top;
            left = rangeList[0].Left;
            right = rangeList[0].Right;
            bottom = rangeList[0].Bottom;

            // Sizes are inclusive, so a range with Top 2 and Bottom 4 gives 3 rows.
            rows = bottom - top + 1;
            cols = right - left + 1;

            StringBuilder sb = new StringBuilder();
            string headerString = BuildPrefix();
            sb.Append(headerString);
            sb.Append("<xml>\r\n");

            string excelData = BuildSuffix();
            sb.Append(excelData);

            // The first pass writes one style block per cell in row-major order; the second pass
            // below writes the cell values.
            for (int l = 0; l < rows; l++)
            {
                for (int i = 0; i < cols; i++)
                {
                    GridStyleInfo style = this.Model[l + top, i + left];
                    string styleData = FormatStyle(style);
                    sb.Append(styleData);
                }
            }

            sb.Append("  </style>\r\n");
            // The column and row counts computed above are written as attributes on the sheet
            // element.
            sb.Append("<sheet l_ss:Columns='" + cols + "' l_ss:Rows='" + rows + "'>");

            for (int l = 0; l < rows; l++)
            {
                // Every row is written with the same fixed height attribute, whatever the grid's
                // row height is.
                sb.Append("<row l_ss:Height='20'>");
                for (int i = 0; i < cols; i++)
                {
                    GridStyleInfo style = this.Model[l + top, i + left];
                    string cellData = FormatCell(style);
                    sb.Append(cellData);
                }
                sb.Append("</row>");
            }

            sb.Append("</sheet>");
            sb.Append("</table>");
            sb.Append("</xml>");
            // The out string receives the markup as built, before the ASCII conversion below.
            dataString = sb.ToString();

            Encoding eAscii = Encoding.GetEncoding("ASCII");
            Encoding eUnicode = Encoding.UTF8;
            byte[] unicodeBytes = eUnicode.GetBytes(dataString);
            // Converting UTF-8 bytes to ASCII turns every non-ASCII character into '?', so
            // accented or other non-ASCII text reaches the clipboard altered.
            byte[] asciiBytes = Encoding.Convert(eUnicode, eAscii, unicodeBytes);
            Stream stream = new MemoryStream();
            stream.Write(asciiBytes, 0, asciiBytes.Length);

            // The stream is stored under the custom "XML Spreadsheet" format name, which ImportXml
            // later checks for on the clipboard.
            System.Windows.Clipboard.SetData("XML Spreadsheet", stream);
            return true;
        }


        /// <summary>
        /// Set Header for the HTML dataformat
        /// in Shared Clipboard
        /// </summary>
        /// <returns></returns>
        internal string BuildPrefix()
        {
            StringBuilder builder = new StringBuilder();

            // These are header lines of the clipboard HTML format; the start offsets are fixed
            // numbers and the end fields carry the literal placeholder text written here.
            builder.Append("Version:0.9\r\n");
            builder.Append("StartHTML:00000097\r\n");
            builder.Append("EndHTML:%xxxxxxxx%\r\n");
            builder.Append("StartFragment:00000133\r\n");
            builder.Append("EndFragment:%xxxxxxxx%\r\n");
            builder.Append("<html><body><!--StartFragment-->\r\n");
            // The table element is left open here and is closed by CopyToClipboard after the sheet
            // markup.
            builder.Append("<table>\r\n");
            return builder.ToString();
        }

        /// <summary>
        /// Set the workbook header for the spreadsheet dataformat
        /// in Shared Clipboard
        /// </summary>
        /// <returns></returns>
        internal string BuildSuffix()
        {
            StringBuilder builder = new StringBuilder();

            // The workbook block is wrapped in a conditional comment, with a single named
            // worksheet and a default row height option.
            builder.Append("	<!--[if gte mso 9]><xml>\r\n");
            builder.Append("	<x:ExcelWorkbook>\r\n");
            builder.Append("	<x:ExcelWorksheets>\r\n");
            builder.Append("	  <x:ExcelWorksheet>\r\n");
            builder.Append("		<x:Name>" + "Spire.Blocks" + "</x:Name>\r\n");
            builder.Append("		<x:WorksheetOptions>\r\n");
            builder.Append("		  <x:DefaultRowHeight>255</x:DefaultRowHeight>\r\n");
            builder.Append("		</x:WorksheetOptions>\r\n");
            builder.Append("	  </x:ExcelWorksheet>\r\n");
            builder.Append("	</x:ExcelWorksheets>\r\n");
            builder.Append("	</x:ExcelWorkbook>\r\n");
            builder.Append("	</xml><![endif]-->\r\n");
            // The style element opened here stays open so that CopyToClipboard can append one
            // FormatStyle block per cell before closing it.
            builder.Append("  <style id=\"Spreadsheet_8030_Styles\">\r\n");

            return builder.ToString();
        }


        /// <summary>
        /// Construct the style data of one cell for the DataFormat
        /// in Shared Clipboard
        /// </summary>
        /// <param name="cellInfo"></param>
        /// <returns></returns>
        internal string FormatStyle(GridStyleInfo cellInfo)
        {
            StringBuilder sb = new StringBuilder();
            // The per-cell key is built from the row and column indexes, so row 3, column 2 gives
            // "Row3Col2".
            string column = "Row" + cellInfo.RowIndex + "Col" + cellInfo.ColumnIndex.ToString();
            // The brush's text form is "#AARRGGBB"; Substring(3) drops the "#" and the alpha pair,
            // which leaves RRGGBB and discards any transparency.
            string Background = cellInfo.Background.ToString().Substring(3);
            string Foreground = cellInfo.Foreground.ToString().Substring(3);
            string fontName = cellInfo.Font.FontFamily.ToString();
            // The size is divided by 1.2, and ImportXml multiplies by 1.2, so a 12 written here as
            // 10 becomes 12 again on import.
            double fontSize = cellInfo.Font.FontSize / 1.2;
            int isBold = 0;
            int isItalic = 0;

            // Only an exact Bold weight sets the flag; SemiBold, ExtraBold and other weights
            // export as 0.
            if (cellInfo.Font.FontWeight == FontWeights.Bold) { isBold = 1; }

            // Only FontStyles.Italic sets the flag; Oblique exports as 0.
            if (cellInfo.Font.FontStyle == FontStyles.Italic) { isItalic = 1; }

            sb.Append("    <cell" + column + "</cell>");
            sb.Append("    <cell" + Background + "</cell>");
            sb.Append("    <cell" + Foreground + "<cell" + fontSize + "<cell" + fontName + "<cell" + isBold + "<cell" + isItalic + "</cell>");

            sb.Append("    </cell>");
            return sb.ToString();
        }

        /// <summary>
        /// Creates the string for the exchange format for one
        /// cell in the grid: position, divider and value.
        /// </summary>
        /// <param name="cellInfo"></param>
        /// <returns></returns>
        internal string FormatCell(GridStyleInfo cellInfo)
        {
            StringBuilder sb = new StringBuilder();
            // The runtime type name of the value picks the divider, and a null value gives an
            // empty name.
            string cellValueType = cellInfo.CellValue != null ? cellInfo.CellValue.GetType().Name : string.Empty;
            string itemDivider = "|";

            // DateTime and Double values get ";" as the divider and all other values get "|"; a
            // Double 3.5 at row 2, column 1 yields "    <cell2|1|<divider>;</divider>3.5
            // </cell>" followed by CRLF, with the number formatted by the current culture.
            if (cellValueType == "DateTime" || cellValueType == "Double")
                itemDivider = ";";

            // Hyperlink cells also carry their display text after the position, ahead of the
            // divider.
            if (cellInfo.CellType == "Hyperlink")
                sb.Append("    <cell" + cellInfo.RowIndex + "|" + cellInfo.ColumnIndex + "|" + cellInfo.Text + "|");
            else
                sb.Append("    <cell" + cellInfo.RowIndex + "|" + cellInfo.ColumnIndex + "|");

            sb.Append("<divider>" + itemDivider + "</divider>");

            if (cellInfo.CellType == "ComboBox" || cellInfo.CellType == "DropDownList" || cellInfo.CellType == "CheckBox")
                // That is for all cell types that are rendering text but not represent text in the source value, 
                // for example combobox where source value can be any object and not string
                sb.Append(cellInfo.ConvertToString(cellInfo.CellValue));
            else
                sb.Append(cellInfo.CellValue != null ? cellInfo.CellValue.ToString() : string.Empty);

            sb.Append("    </cell>");
            sb.Append("\r\n");
            return sb.ToString();
        }

        /// <summary>
        /// Sets the values and styles of the spreadsheet XML to the grid.
        /// </summary>
        /// <param name="doc">The spreadsheet XML</param>
        /// <param name="rangeList">The target ranges</param>
        public virtual bool ImportXml(XmlDocument doc, GridRangeInfoList rangeList)
        {
            XmlNodeList rowTag, colTag, cellSet;
            XmlNode cellSetNode = null;
            XmlNode rowTagNode = null;
            GridStyleInfo styleInfo;
            XmlNode cellTag;
            string attrValue;
            int rangeRow = 0;
            int rangeCol = 0;
            string attrName;
            SolidColorBrush brush = null;
            SolidColorBrush brush1 = null;

            // The import is refused, returning false, when the PasteCell bit is set in
            // CopyPasteOption; PasteText applies the same rule.
            if ((this.Model.Options.CopyPasteOption & CopyPaste.PasteCell) == CopyPaste.PasteCell)
                return false;

            // With no target given, the import lands on the current cell, and everything below
            // uses rangeList[0] as the top-left anchor.
            if (rangeList == null)
            {
                rangeList = new GridRangeInfoList();
                GridModelCurrentCellState state = this.Model.CurrentCellState;
                RowColumnIndex currentRowIndex = state.CellRowColumnIndex;
                rangeList.Add(GridRangeInfo.Cell(currentRowIndex.RowIndex, currentRowIndex.ColumnIndex));
            }

            // The import stops, returning false, when the CutPaste component's check on the target
            // ranges fails.
            if (!this.Model.CutPaste.IsCutted(rangeList))
                return false;

            // The document is read only while the clipboard offers the "XML Spreadsheet" format;
            // otherwise only the views are refreshed and true is returned.
            if (System.Windows.Clipboard.ContainsData("XML Spreadsheet"))
            {
                rowTag = doc.GetElementsByTagName("l:ss");
                colTag = doc.GetElementsByTagName("l:ss");
                cellSet = doc.GetElementsByTagName("l:ss");

                if (rowTag.Count > 0)
                {
                    // The row and column counts come from attributes of the first matched element;
                    // with no match both stay 0, and no row is read.
                    rangeRow = Convert.ToInt32(rowTag[0].Attributes["l:ss"].Value);
                    rangeCol = Convert.ToInt32(rowTag[0].Attributes["l:ss"].Value);
                }

                // Each row node is paired by index with a node from cellSet; a missing node skips
                // that row but still advances the target row.
                for (int rowNode = 0; rowNode < rangeRow; rowNode++)
                {
                    cellSetNode = cellSet.Item(rowNode);
                    if (cellSetNode == null)
                        continue;

                    for (int cellNumber = 0; cellNumber < cellSetNode.ChildNodes.Count; cellNumber++)
                    {
                        rowTagNode = cellSetNode.ChildNodes[cellNumber];
                        attrValue = cellSetNode.ChildNodes[cellNumber].InnerText;

                        // The cell at offset (rowNode, cellNumber) from the anchor receives the
                        // child's inner text as its value before any style is applied.
                        styleInfo = this.Model[rowNode + rangeList[0].Top, cellNumber + rangeList[0].Left];
                        styleInfo.SetCellValue(attrValue, 1);

                        if (rowTagNode.Attributes == null)
                            continue;

                        for (int rowAtrr = 0; rowAtrr < rowTagNode.Attributes.Count; rowAtrr++)
                        {
                            attrName = rowTagNode.Attributes[rowAtrr].Name;

                            if (attrName == "l:ss")
                            {
                                // An attribute with this name overrides the displayed text and
                                // forces the cell type to a text box.
                                styleInfo.Text = rowTagNode.Attributes["l:ss"].Value;
                                styleInfo.CellType = "TextBox";
                            }

                            if (attrName != "l:ss")
                                continue;

                            // The attribute value is matched against each style node's identifier
                            // attribute, and only the matching nodes' Font and Interior children
                            // are applied.
                            for (int colNode = 0; colNode < colTag.Count; colNode++)
                            {
                                if (rowTagNode.Attributes[rowAtrr].Value != colTag[colNode].Attributes["l:ss"].Value)
                                    continue;

                                XmlNode styleNode = colTag[colNode];
                                for (int cellSetAttr = 0; cellSetAttr < styleNode.ChildNodes.Count; cellSetAttr++)
                                {
                                    cellTag = styleNode.ChildNodes[cellSetAttr];

                                    if (cellTag.LocalName == "Font")
                                    {
                                        // Each Font attribute is checked in turn against every
                                        // setting below: family from the value, size times 1.2,
                                        // which reverses FormatStyle so 10 becomes 12, then color,
                                        // and bold or italic only for the value "1".
                                        for (int cellAttr = 0; cellAttr < cellTag.Attributes.Count; cellAttr++)
                                        {
                                            if (cellTag.Attributes[cellAttr].Name == "l:ss")
                                            {
                                                styleInfo.Font.FontFamily = new FontFamily(cellTag.Attributes[cellAttr].Value);
                                            }
                                            if (cellTag.Attributes[cellAttr].Name == "l:ss")
                                            {
                                                styleInfo.Font.FontSize = Convert.ToDouble(cellTag.Attributes[cellAttr].Value) * 1.2;
                                            }
                                            if (cellTag.Attributes[cellAttr].Name == "l:ss")
                                            {
                                                string sValue = cellTag.Attributes[cellAttr].Value;
                                                BrushConverter conv = new BrushConverter();
                                                // The value's first character is dropped and an
                                                // opaque alpha is prepended, so "#1F4E79" becomes
                                                // "#FF1F4E79"; a result that is not a
                                                // SolidColorBrush leaves the foreground unchanged.
                                                brush = conv.ConvertFromString("#FF" + sValue.Substring(1)) as SolidColorBrush;
                                                if (brush != null)
                                                    styleInfo.Foreground = brush;
                                            }
                                            if (cellTag.Attributes[cellAttr].Name == "l:ss" && cellTag.Attributes[cellAttr].Value == "1")
                                            {
                                                styleInfo.Font.FontWeight = FontWeights.Bold;
                                            }
                                            if (cellTag.Attributes[cellAttr].Name == "l:ss" && cellTag.Attributes[cellAttr].Value == "1")
                                            {
                                                styleInfo.Font.FontStyle = FontStyles.Italic;
                                            }
                                            if (cellTag.Attributes[cellAttr].Name == "l:ss")
                                            {
                                                styleInfo.Font.TextDecorations = TextDecorations.Underline;
                                            }
                                        }
                                    }

                                    if (cellTag.LocalName == "Interior")
                                    {
                                        for (int cellAttr = 0; cellAttr < cellTag.Attributes.Count; cellAttr++)
                                        {
                                            if (cellTag.Attributes[cellAttr].Name == "l:ss")
                                            {
                                                string sValue1 = cellTag.Attributes[cellAttr].Value;
                                                BrushConverter conv = new BrushConverter();
                                                // The fill color is built the same way as the font
                                                // color, with the first character replaced by "#FF",
                                                // and it is applied only when the conversion yields
                                                // a SolidColorBrush.
                                                brush1 = conv.ConvertFromString("#FF" + sValue1.Substring(1)) as SolidColorBrush;
                                                if (brush1 != null)
                                                    styleInfo.Background = brush1;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // The pasted block spans rangeRow by rangeCol cells from the anchor; 3 rows and 2
                // columns pasted at Top 5, Left 2 give rows 5-7 and columns 2-3, and that block
                // becomes the only selection.
                int prvsRow = rangeList[0].Top + (rangeRow - 1);
                int prevCol = rangeList[0].Left + (rangeCol - 1);
                GridRangeInfo gridRange = GridRangeInfo.Cells(rangeList[0].Top, rangeList[0].Left, prvsRow, prevCol);
                this.Model.InvalidateViewsForRange(gridRange);
                this.Model.SelectedRanges.Clear();
                this.Model.SelectedRanges.Add(gridRange);
            }

            this.Model.UpdateViews(true);
            return true;
        }



        /// <summary>
        /// Set Value in Grid from the transferred string
        /// </summary>
        /// <param name="dataString">Data String to Transfer on the text format</param>
        /// <param name="rangeList">All the RangeList ie Rows, Columns And Cells</param>
        /// <returns></returns>
        public virtual bool PasteText(string dataString, GridRangeInfoList rangeList)
        {
            string dataStrTemp;
            string tempDataString;
            string tabDelimiter;
            int rowPosition;
            int colPosition;
            int maxColPosition;
            int dataLength;
            int dataIndex;
            int dataPosition;
            bool isDelimiter;
            bool setFailed;

            dataStrTemp = dataString;

            // Empty input returns false at once, before any option or cut check is made.
            if (dataString.Equals(string.Empty))
                return false;

            if ((this.Model.Options.CopyPasteOption & CopyPaste.PasteCell) == CopyPaste.PasteCell)
                return false;

            if (rangeList == null)
            {
                rangeList = new GridRangeInfoList();
                GridModelCurrentCellState state = this.Model.CurrentCellState;
                RowColumnIndex currentRowIndex = state.CellRowColumnIndex;
                rangeList.Add(GridRangeInfo.Cell(currentRowIndex.RowIndex, currentRowIndex.ColumnIndex));
            }

            if (!this.Model.CutPaste.IsCutted(rangeList))
                return false;

            // The default of "\n" applies only when TabDelimiter is empty; only its first
            // character is compared during parsing.
            tabDelimiter = "\n";
            if (this.TabDelimiter != string.Empty)
                tabDelimiter = this.TabDelimiter;

            setFailed = true;
            rowPosition = rangeList[0].Top;
            colPosition = rangeList[0].Left;
            // A paste anchored on row 0 is moved down to row 1, so row 0 is never written.
            if (rowPosition == 0)
                rowPosition = 1;
            maxColPosition = colPosition;

            // Splitting on LF removes every '\n', so a Windows line keeps its trailing '\r'; that
            // '\r' then ends the line's last field and is not copied into it.
            string[] transferStrings = dataStrTemp.Split(new string[] { "\n" }, StringSplitOptions.None);
            for (int line = 0; line < transferStrings.Length; line++)
            {
                dataString = transferStrings[line];
                dataLength = dataString.Length;
                dataIndex = 0;
                dataPosition = 0;

                while (dataIndex <= dataLength)
                {
                    // An empty line writes an empty string to the current cell, which clears it;
                    // the increment then ends the loop, and the line moves to the next row.
                    if (dataLength == 0)
                    {
                        this.TrySetCell(rowPosition, colPosition, string.Empty);
                        dataIndex++;
                        continue;
                    }

                    // Header, read-only, Image and PushButton targets are never written; because
                    // the column does not advance while characters are skipped, the rest of that
                    // line is not pasted.
                    if (this.Model[rowPosition, colPosition].CellType == "Header"
                        || this.Model[rowPosition, colPosition].ReadOnly
                        || this.Model[rowPosition, colPosition].CellType == "Image"
                        || this.Model[rowPosition, colPosition].CellType == "PushButton")
                    {
                        dataIndex++;
                        continue;
                    }

                    char current = dataString[dataIndex];
                    // A field ends at a carriage return or at the first character of the
                    // delimiter, and the last character of the line also closes the field.
                    if ("\r\n".IndexOf(current) != -1 || tabDelimiter[0] == current)
                        isDelimiter = current != '\n';
                    else
                        isDelimiter = false;

                    // Ordinary characters only move the scan forward; the field text is cut out
                    // later from dataPosition.
                    if (dataIndex != dataLength - 1 && !isDelimiter)
                    {
                        dataIndex++;
                        continue;
                    }

                    if ("\r\n".IndexOf(current) != -1 && current == '\r'
                        && dataIndex < dataLength - 1 && dataString[dataIndex + 1] == '\n')
                    {
                        dataIndex++;
                        colPosition = rangeList[0].Left;
                        dataPosition = dataIndex + 1;
                        dataIndex++;
                        continue;
                    }

                    // Writes outside Model.RowCount or ColumnCount are skipped, and setFailed
                    // keeps its previous value.
                    if (rowPosition <= this.Model.RowCount && colPosition <= this.Model.ColumnCount)
                    {
                        // Three cases: the last character without a delimiter takes the rest of
                        // the line, a delimiter after text takes the text up to it, and two
                        // delimiters in a row give an empty string.
                        if (!isDelimiter)
                            tempDataString = dataString.Substring(dataPosition);
                        else if (dataIndex != dataPosition)
                            tempDataString = dataString.Substring(dataPosition, dataIndex - dataPosition);
                        else
                            tempDataString = string.Empty;

                        // A field that starts with a quote loses its first and last characters,
                        // and then doubled quotes collapse to one, so "x""y" (with its outer
                        // quotes) becomes x"y.
                        if (tempDataString.StartsWith("\"") && tempDataString.Length > 1)
                        {
                            tempDataString = tempDataString.Substring(1, tempDataString.Length - 2);
                        }

                        tempDataString = tempDataString.Replace("\"\"", "\"");
                        setFailed = !this.TrySetCell(rowPosition, colPosition, tempDataString);
                    }

                    // A failed write or the end of the line stops this line, but the next line is
                    // still processed; the value returned at the end reflects only the last write
                    // attempted.
                    if (setFailed || dataIndex == dataLength - 1)
                        break;

                    // A tab-type delimiter moves one column to the right, while a carriage return
                    // inside the line starts the next row back at the anchor column.
                    if ("\r\n".IndexOf(current) == -1)
                        colPosition++;
                    else
                    {
                        rowPosition++;
                        colPosition = rangeList[0].Left;
                        if (current == '\r' && dataString[dataIndex + 1] == '\n')
                            dataIndex++;
                        if (dataIndex == dataLength - 1)
                            break;
                    }

                    dataPosition = dataIndex + 1;
                    // maxColPosition records the widest column reached, and it sets the right edge
                    // of the new selection; for "a\tb\r\nc\td" pasted at row 2, column 1 the
                    // selection becomes rows 2-3, columns 1-2.
                    maxColPosition = Math.Max(colPosition, maxColPosition);
                    dataIndex++;
                }

                // Every split line advances one row, so after the loop rowPosition - 1 is the last
                // row used.
                rowPosition++;
                colPosition = rangeList[0].Left;
            }

            GridRangeInfoList newRangeList = rangeList.Clone();
            this.Model.Selections.Clear();
            if (newRangeList.Count > 0)
            {
                this.Model.InvalidateViewsForRange(GridRangeInfo.Cells(newRangeList[0].Top, newRangeList[0].Left, rowPosition - 1, maxColPosition));
                this.Model.Selections.Add(GridRangeInfo.Cells(newRangeList[0].Top, newRangeList[0].Left, rowPosition - 1, maxColPosition));
            }

            this.Model.UpdateViews(true);
            // After a cut is pasted, the clipboard is emptied and the flag is reset, so the cut
            // data can be pasted only once.
            if (this.Model.CutPaste.CutFlag)
            {
                System.Windows.Clipboard.SetDataObject(string.Empty);
                this.Model.CutPaste.CutFlag = false;
            }

            return !setFailed;
        }

        /// <summary>
        /// Counts the rows and columns of a delimited text.
        /// </summary>
        public virtual bool MeasureText(string s, out int rowCount, out int columnCount)
        {
            int dataLength;
            string tabDelimiter;
            int colCount;

            rowCount = 0;
            columnCount = 0;
            colCount = 0;
            // Tab is the fallback here when TabDelimiter is null or empty, unlike the "\n"
            // fallback in PasteText.
            tabDelimiter = "\t";

            if (this.TabDelimiter != null)
                if (this.TabDelimiter.Length > 0)
                    tabDelimiter = this.TabDelimiter;

            dataLength = s.Length;
            int dataIndex = 0;
            int dataPosition = 0;

            while (dataIndex < dataLength)
            {
                // Only carriage returns, line feeds, the delimiter's first character and the final
                // character are handled; all other characters are passed over.
                if (dataIndex == dataLength - 1
                        || "\r\n".IndexOf(s[dataIndex]) != -1
                        || tabDelimiter[0] == s[dataIndex])
                {
                    if (dataIndex == dataLength - 1)
                    {
                        // The final character adds a column only when some text has started after
                        // the last delimiter.
                        if (dataIndex > dataPosition)
                            colCount++;
                        break;
                    }

                    if ("\r\n".IndexOf(s[dataIndex]) == -1)
                        colCount++;
                    else
                    {
                        rowCount++;
                        colCount = 0;
                        // CRLF is treated as a single row break by stepping over the LF.
                        if (s[dataIndex] == '\r' && s[dataIndex + 1] == '\n')
                            dataIndex++;
                        if (dataIndex == dataLength - 1)
                            break;
                    }

                    dataPosition = dataIndex + 1;
                    // The column count is the count of delimiters seen on a line plus one, and the
                    // widest line wins; "a\tb\r\nc\td" gives 2 rows and 2 columns.
                    columnCount = Math.Max(columnCount, colCount + 1);
                }

                dataIndex++;
            }

            // A last line that has at least one delimiter but no closing line break is still
            // counted as a row.
            if (colCount > 0)
                rowCount++;
            // At least one column is always reported, so an empty string measures as 0 rows by 1
            // column.
            columnCount = Math.Max(columnCount, 1);

            return true;
        }

        /// <summary>
        /// Method To Set the Cell Value for TabDelimited Copy.
        /// </summary>
        /// <param name="rowPosition"></param>
        /// <param name="colPosition"></param>
        /// <param name="dataString"></param>
        /// <returns></returns>
        public virtual bool TrySetCell(int rowPosition, int colPosition, string dataString)
        {
            Boolean valueSetResult = false;

            // The same cell is written once for each non-null view; with no views nothing is
            // written and false is returned, which makes PasteText stop each line.
            foreach (GridControlBase gridBase in this.Model.Views)
            {
                if (gridBase == null)
                    continue;

                GridStyleInfo styleInfo = this.Model[rowPosition, colPosition];
                // Hyperlink cells take the value as display text, while every other type goes
                // through SetCellValue, which may reject it and return false.
                if (styleInfo.CellType == "Hyperlink" || styleInfo.CellType == "Hyperlink")
                {
                    valueSetResult = styleInfo.SetText(dataString);
                }
                else
                {
                    valueSetResult = styleInfo.SetCellValue(dataString);
                }

                // Each view's current cell is invalidated, not the cell that was just written.
                this.Model.InvalidateViewsForIndex(new RowColumnIndex(gridBase.CurrentCell.RowIndex, gridBase.CurrentCell.ColumnIndex));
            }

            return valueSetResult;
        }

        /// <summary>
        /// Getting the value from the Cell stored based on the StyleInfo property of each cell
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <param name="colIndex"></param>
        /// <returns></returns>
        public virtual string GetCellText(int rowIndex, int colIndex)
        {
            GridStyleInfo styleInfo = this.Model[rowIndex, colIndex];
            // ComboBox cells export their converted display string, while Hyperlink and Currency
            // cells export formatted text instead of the raw value.
            if (styleInfo.CellType == "ComboBox")
                return styleInfo.ConvertToString(styleInfo.CellValue);
            else if (styleInfo == null)
                return string.Empty;
            else if (styleInfo.CellType == "Hyperlink" || styleInfo.CellType == "Currency")
                return styleInfo.GetFormattedText(styleInfo.CellValue, 1);
            else if (styleInfo.CellValue != null)
                return styleInfo.CellValue.ToString();
            else
                return string.Empty;
        }

        /// <summary>
        /// Describes the behavior for an object that supports the Dispose pattern.
        /// </summary>
        public void Dispose()
        {
        }

        #region Private
        /// <summary>
        /// Height and Width are static delegate targets that ExportText passes to Sum to total the
        /// range extents.
        /// </summary>
        private static int Height(GridRangeInfo rangeInfo)
        {
            return rangeInfo.Height;
        }

        private static int Width(GridRangeInfo rangeInfo)
        {
            return rangeInfo.Width;
        }
        #endregion

        #endregion
    }
}
