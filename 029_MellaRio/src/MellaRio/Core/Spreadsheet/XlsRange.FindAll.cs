using System;
using System.Collections.Generic;
using System.Drawing;
using MellaRio;
using MellaRio.Core;

namespace MellaRio.Core.Spreadsheet
{
    public partial class XlsRange
    {
        #region Methods
        #region Protected Methods
        /// <summary>
        /// Find all cells with value or formula pointed out.
        /// </summary>
        /// <returns>If find suceeds return array of <see cref="T:MellaRio.Core.Spreadsheet.CellRange"/> 
        /// , else return empty array.</returns>
        protected internal CellRange[] FindAll(double findValue, FindType flags)
        {
            ValidateState();

            bool isFormula = (flags & FindType.FormulaValue) == FindType.FormulaValue;
            bool isValue = (flags & FindType.Number) == FindType.Number;
            if (!isFormula && !isValue)
                throw new ArgumentException("Parameter flags is not valid.");

            if (this.IsSingleCell)
            {
                if (isFormula && this.HasFormula && this.FormulaNumberValue == findValue)
                {
                    return new CellRange[] { this as CellRange };
                }

                if (isValue && this.HasNumber && (this.NumberValue == findValue))
                {
                    return new CellRange[] { this as CellRange };
                }

                return null;
            }

            return worksheet.Find(this, findValue, flags, false);
        }

        /// <summary>
        /// Find all cells with boolean value pointed out.
        /// </summary>
        protected internal CellRange[] FindAll(bool findValue)
        {
            ValidateState();

            if (this.IsSingleCell)
            {
                if (HasBoolean & BooleanValue == findValue)
                    return new CellRange[] { this as CellRange };

                return null;
            }

            uint flags = findValue ? (uint)1:0;
            return worksheet.Find(this, (byte)flags, false, false);
        }

        /// <summary>
        /// Find all cells with value or formula pointed out.
        /// </summary>
        /// <returns>If find suceeds return array of <see cref="T:MellaRio.Core.Spreadsheet.CellRange"/> 
        /// , else return empty array.</returns>
        protected internal CellRange[] FindAll(DateTime findValue)
        {
            ValidateState();

            if (IsSingleCell)
            {
                List<CellRange> list = new List<CellRange>();
                if (this.HasDateTime && this.DateTimeValue == findValue)
                    list.Add(this as CellRange);

                if (list.Count == 0)
                    return null;

                return list.ToArray();
            }

            double findDoubleValue = findValue.ToOADate();
            return FindAll(findDoubleValue, FindType.Number | FindType.FormulaValue);
        }

        /// <summary>
        /// Find all cells with value or formula pointed out.
        /// </summary>
        /// <returns>If find suceeds return array of <see cref="T:MellaRio.Core.Spreadsheet.CellRange"/> 
        /// , else return empty array.</returns>
        protected internal CellRange[] FindAll(TimeSpan findValue)
        {
            ValidateState();

            if (this.IsSingleCell)
            {
                List<CellRange> list = new List<CellRange>();
                if (this.HasDateTime && this.TimeSpanValue == findValue)
                    list.Add(this as CellRange);
         
                if (list.Count == 0)
                    return null;

                return list.ToArray();
            }

            double findDoubleValue = findValue.TotalDays;
            return FindAll(findDoubleValue, FindType.Number | FindType.FormulaValue);
        }
        #endregion
        #region Public Methods
        // called by nothing built; the range clipboard AppHost.tex(sheet) is held nowhere (the clipboard handlers ClipboardHandler/ClipboardWorkbook are out)
#if MELLARIO_COPYTOCLIPBOARD_UNUSED
        /// <summary>
        /// Copies the range to the clipboard.
        /// </summary>
        public void CopyToClipboard()
        {
            AppImplementation.tex(worksheet).__nd4735e3a265e16eee03f5971(this);
        }
#endif

        /// <summary>
        /// Add <see cref="LineStyleType.Thin"/> border around the range.
        /// </summary>
        public void BorderAround()
        {
            BorderAround(LineStyleType.Thin);
        }

        /// <summary>
        /// Add border with specified style around the range.
        /// </summary>
        /// <param name="borderLine">Border line style.</param>
        public void BorderAround(LineStyleType borderLine)
        {
            BorderAround(borderLine, ExcelColors.Black);
        }

        /// <summary>
        /// Add border with specified style and color around the range.
        /// </summary>
        /// <param name="borderLine">Border line style.</param>
        public void BorderAround(LineStyleType borderLine, Color borderColor)
        {
            ExcelColors borderColorIndex = m_book.GetNearestColor(borderColor);
            BorderAround(borderLine, borderColorIndex);
        }

        /// <summary>
        /// Add border with specified style and color around the range.
        /// </summary>
        /// <param name="borderLine">Border line style.</param>
        public void BorderAround(LineStyleType borderLine, ExcelColors borderColor)
        {
            if (IsSingleCell)
            {
                SetBorderToSingleCell(BordersLineType.EdgeLeft, borderLine, borderColor);
                SetBorderToSingleCell(BordersLineType.EdgeRight, borderLine, borderColor);
                SetBorderToSingleCell(BordersLineType.EdgeTop, borderLine, borderColor);
                SetBorderToSingleCell(BordersLineType.EdgeBottom, borderLine, borderColor);
            }
            else
            {
                int firstCol = this.Column;
                int lastCol = this.LastColumn;
                int firstRow = this.Row;
                int lastRow = this.LastRow;

                CellAccessor temp = new CellAccessor(this.Application, worksheet);
                for (int i = firstRow; i <= lastRow; i++)
                {
                    temp.ResetRowColumn(i, firstCol);
                    temp.SetBorderToSingleCell(BordersLineType.EdgeLeft, borderLine, borderColor);
                    temp.ResetRowColumn(i, lastCol);
                    temp.SetBorderToSingleCell(BordersLineType.EdgeRight, borderLine, borderColor);
                }

                for (int i = firstCol; i <= lastCol; i++)
                {
                    temp.ResetRowColumn(firstRow, i);
                    temp.SetBorderToSingleCell(BordersLineType.EdgeTop, borderLine, borderColor);
                    temp.ResetRowColumn(lastRow, i);
                    temp.SetBorderToSingleCell(BordersLineType.EdgeBottom, borderLine, borderColor);
                }
            }
        }

        /// <summary>
        /// Add thin borders around each cell of the range.
        /// </summary>
        public void BorderInside()
        {
            BorderInside(LineStyleType.Thin);
        }

        /// <summary>
        /// Add borders with specified style around each cell of the range.
        /// </summary>
        /// <param name="borderLine">Border line style.</param>
        public void BorderInside(LineStyleType borderLine)
        {
            BorderInside(borderLine, ExcelColors.Black);
        }

        /// <summary>
        /// Add borders around each cell of the range.
        /// </summary>
        /// <param name="borderLine">Border line style.</param>
        public void BorderInside(LineStyleType borderLine, Color borderColor)
        {
            ExcelColors borderColorIndex = m_book.GetNearestColor(borderColor);
            BorderInside(borderLine, borderColorIndex);
        }

        /// <summary>
        /// Add borders around each cell of the range.
        /// </summary>
        /// <param name="borderLine">Border line style.</param>
        public void BorderInside(LineStyleType borderLine, ExcelColors borderColor)
        {
            if (IsSingleCell)
                throw new NotSupportedException("Border inside operation cannot be applied to single cell.");

            int firstCol = this.Column;
            int lastCol = this.LastColumn;
            int firstRow = this.Row;
            int lastRow = this.LastRow;

            CellAccessor temp = new CellAccessor(this.Application, worksheet);
            for (int j = firstCol; j < lastCol; j++)
            {
                for (int i = firstRow; i < lastRow; i++)
                {
                    temp.ResetRowColumn(i, j);
                    (temp.Borders[BordersLineType.EdgeRight] as XlsBorder).setLineStyleAndColor(borderLine, borderColor);
                    (temp.Borders[BordersLineType.EdgeBottom] as XlsBorder).setLineStyleAndColor(borderLine, borderColor);
                }

                temp.ResetRowColumn(lastRow, j);
                (temp.Borders[BordersLineType.EdgeRight] as XlsBorder).setLineStyleAndColor(borderLine, borderColor);
            }

            for (int i = firstRow; i < lastRow; i++)
            {
                temp.ResetRowColumn(i, this.LastColumn);
                (temp.Borders[BordersLineType.EdgeBottom] as XlsBorder).setLineStyleAndColor(borderLine, borderColor);
            }
        }

        /// <summary>
        /// Clears all borders from the range.
        /// </summary>
        public void BorderNone()
        {
            if (IsSingleCell)
            {
                Borders.LineStyle = LineStyleType.None;
                return;
            }

            int firstCol = this.FirstColumn; int lastCol = this.LastColumn;
            for (int i = this.FirstRow; i <= this.LastRow; i++)
            {
                for (int j = firstCol; j <= lastCol; j++)
                {
                    CellAccessor cellRange = new CellAccessor(this.Application, worksheet);
                    cellRange.ResetRowColumn(i, j);
                    cellRange.Borders.LineStyle = LineStyleType.None;
                }
            }
        }

        /// <summary>
        /// Applies a pre-defined format to the range.
        /// </summary>
        public void SetAutoFormat(AutoFormatType format)
        {
            SetAutoFormat(format, AutoFormatOptions.All);
        }

        /// <summary>
        /// Applies a pre-defined format to the range.
        /// </summary>
        public void SetAutoFormat(AutoFormatType format, AutoFormatOptions options)
        {
            if (IsSingleCell)
                throw new NotSupportedException("SetAutoFormat not supported for single cell.");

            if (options == AutoFormatOptions.None)
            {
                return;
            }
            else
            {
                bool patterns = (options & AutoFormatOptions.Patterns) == AutoFormatOptions.Patterns;
                bool alignment = (options & AutoFormatOptions.Alignment) == AutoFormatOptions.Alignment;
                bool wh = (options & AutoFormatOptions.Width_Height) == AutoFormatOptions.Width_Height;
                bool number = (options & AutoFormatOptions.Number) == AutoFormatOptions.Number;
                bool font = (options & AutoFormatOptions.Font) == AutoFormatOptions.Font;
                bool border = (options & AutoFormatOptions.Border) == AutoFormatOptions.Border;

                if (patterns)
                    ApplyAutoFormat(format);
                if (alignment)
                    this.ApplyAlignments(format);
                if (wh)
                    AutoFitRowsAndColumns(format);
                if (number)
                    ApplyNumberFormats(format);

                ApplyFormatByType(format, font, border);
            }
        }

        /// <summary>
        /// Sets the range's value treating it's type.
        /// </summary>
        private void SetValueFromObject(object value)
        {
            if (value == null)
            {
                this.Text = string.Empty;
                return;
            }

            bool? isString = IsStringsPreserved;
            if (isString ?? this.worksheet.IsStringsPreserved)
            {
                Value = value.ToString();
                return;
            }

            if (value is double)
            {
                double start = (double)value;
                NumberValue = start;
            }
            else if (value is int)
            {
                int index = (int)value;
                NumberValue = index;
            }
            else if (value is DateTime)
            {
                DateTime dt = (DateTime)value;
                DateTimeValue = dt;
            }
            else if (value is TimeSpan)
            {
                TimeSpan ts = (TimeSpan)value;
                TimeSpanValue = ts;
            }
            else
            {
                Value = value.ToString();
            }            
        }

        /// <summary>
        /// Collapse specified group. Expands or collapse all rows and columns of the specified group.
        /// </summary>
        /// <param name="groupBy">Specifies whether to work with columns or rows.</param>
        public void CollapseGroup(GroupByType groupBy)
        {
            GroupCells(groupBy, true, ExpandCollapseFlags.Default);
        }

        /// <summary>
        /// Expands specified group. Expands all rows and columns of the specified group.
        /// </summary>
        /// <param name="groupBy">Specifies whether to work with columns or rows.</param>
        public void ExpandGroup(GroupByType groupBy)
        {
            ExpandGroup(groupBy, ExpandCollapseFlags.Default);
        }

        /// <summary>
        /// Expands specified group. Expands all rows and columns of the specified group.
        /// </summary>
        /// <param name="groupBy">Specifies whether to work with columns or rows.</param>
        /// <param name="flags">Some additional flags.</param>
        public void ExpandGroup(GroupByType groupBy, ExpandCollapseFlags flags)
        {
            GroupCells(groupBy, false, flags);
        }

        /// <summary>
        /// Gets the new formula string for range.
        /// </summary>
        /// <remarks>For Excel writers.</remarks>
        public string GetNewRangeLocation(Dictionary<string, string> names, out string sheetName)
        {
            sheetName = this.worksheet.Name;
            if (names == null)
                return this.RangeAddress;

            if (names.ContainsKey(sheetName))
            {
                sheetName = names[sheetName];
                return '\'' + sheetName.Replace("'", "''") + '\'' + '!' + this.RangeAddressLocal;
            }

            return this.RangeAddress;
        }

        /// <summary>
        /// Gets the range with the same bounds in the specified workbook.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <returns>Range in the worksheet of the specified workbook, or in the current worksheet if that is not found.</returns>
        public IXLSRange Clone(object parent, Dictionary<string, string> rangeNames, XlsWorkbook book)
        {
            string sheetName = this.worksheet.Name;
            if (rangeNames != null && rangeNames.ContainsKey(sheetName))
                sheetName = rangeNames[sheetName];
            

            XlsWorksheet worksheet = (XlsWorksheet)book.Worksheets[sheetName];
            IXLSRange clonedRange;
            if (worksheet == null)
                clonedRange = this.worksheet.Range[FirstRow, FirstColumn, LastRow, LastColumn];
            else
                clonedRange = worksheet.Range[FirstRow, FirstColumn, LastRow, LastColumn];
            return clonedRange;
        }

        /// <summary>
        /// Clears all conditional formats from range.
        /// </summary>
        public void ClearConditionalFormats()
        {
            worksheet.ConditionalFormats.Remove(GetRectangles());
        }
        #endregion
        #endregion

        #region LorviRioRangeInternal Members
        #region Public Methods
        /// <summary>
        /// Gets all rectangles which make up a range.
        /// </summary>
        /// <returns>Array of rectangles.</returns>
        public Rectangle[] GetRectangles()
        {
            return new Rectangle[] { Rectangle.FromLTRB(FirstColumn - 1, FirstRow - 1, LastColumn - 1, LastRow - 1) };
        }

        /// <summary>
        /// Gets count of rectangles making up a range.
        /// </summary>
        /// <returns>Count of rectangles.</returns>
        public int GetRectanglesCount()
        {
            return 1;
        }
        #endregion
        #endregion

        #region Properties

        /// <summary>
        /// Specifies that worksheet with range, from which calls current instance of this class.
        /// </summary>
        public string WorksheetName
        {
            get
            {
                return this.Worksheet.Name;
            }
        }
        #endregion

        #region Static helpers

        internal static string BuildCellReference(int colNum, int rowNum, bool checkUnsignedIntRange, bool useEnglishFormat)
        {
            if (rowNum < 1)
                throw new ArgumentOutOfRangeException("rowNum");

            if (checkUnsignedIntRange)
                return string.Format("R{0}C{1}", rowNum, colNum);

            if (useEnglishFormat)
                return '$' + CellKeyHelper.GetColumnName(colNum) + '$' + rowNum;

            return CellKeyHelper.GetColumnName(colNum) + rowNum;
        }


        #endregion
    }
}
