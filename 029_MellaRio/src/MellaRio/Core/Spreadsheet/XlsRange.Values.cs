/*
 * Reads and writes cell values, vertical alignment, sub-ranges and type checks for a rectangular
 * block of worksheet cells. Most members call ValidateState first and then either act on one cell
 * directly or walk every cell in row-major order from the first row and column to the last. Bulk
 * setters reuse a single CellAccessor and move it to each cell with ResetRowColumn instead of
 * creating one object per cell. Type checks read each cell's kind or numeric value from the owning
 * worksheet and pass numbers through InnerNumberFormat to separate date-time values from plain
 * numbers.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using MellaRio.Core.Parser;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Calculation;
using System.Drawing;


namespace MellaRio.Core.Spreadsheet
{
    public partial class XlsRange : IEnumerable<IXLSRange>, IRefreshable, ICombinedRange, IRangeAccessor, IRangeCopy, IDisposable
    {
        #region Main properties

        /// <summary>
        /// Gives the formula engine's result for the range's top-left cell (Column, Row) only. It
        /// yields null when the parent is not a worksheet or the worksheet has no formula engine,
        /// and it does not call ValidateState.
        /// </summary>
        public string EnvalutedValue
        {
            get
            {
                if (Parent is IWorksheet)
                {
                    if (((IWorksheet)Parent).FormulaEngine == null)
                        return null;

                    // The address is the column name followed by the row number, so if
                    // ToColumnName gives "C" for column 3, row 5 becomes "C5".
                    string cell = Bounds.ToColumnName(Column) + Row.ToString();
                    FormulaEngine engine = ((IWorksheet)Parent).FormulaEngine;
                    return engine.Calculator.ResolveFormula(cell);
                }
                 
                return null;
            }
        }

        public object Value2
        {
            get
            {
                ValidateState();

                // A non-null object from GetValueObject wins; only when it is null does the getter
                // fall back to Value.
                object value = GetValueObject();
                if (value != null)
                    return value;

                return Value;
            }
            set
            {
                ValidateState();
                // Formula arrays are applied before any write, so the assignment below works on
                // cells that are already in their final state.
                ApplyFormulaArrays();

                if (IsSingleCell)
                {
                    this.SetValueFromObject(value);
                    return;
                }

                // One accessor is moved across the block, and each cell receives the same value.
                // For B2:C3 the order is B2, C2, B3, C3.
                CellAccessor range = new CellAccessor(Application, worksheet);

                for (int i = FirstRow; i <= LastRow; i++)
                    for (int j = FirstColumn; j <= LastColumn; j++)
                    {
                        range.ResetRowColumn(i, j);
                        range.Value2 = value;
                    }
            }
        }

        /// <summary>
        /// These three properties only pass through to their backing flag fields; none of them runs
        /// ValidateState or SetChanged.
        /// </summary>
        internal bool IsNumReference
        {
            get  
            { 
                return isFormulaDirty; 
            }
            set  
            { 
                isFormulaDirty = value; 
            }
        }
        internal bool IsStringReference
        {
            get 
            { 
                return isValueDirty; 
            }
            set 
            {
                isValueDirty = value; 
            }
        }
        internal bool IsMultiReference
        {
            get 
            { 
                return isStyleDirty; 
            }
            set 
            {
                isStyleDirty = value; 
            }
        }

        public VerticalAlignType VerticalAlignment
        {
            get
            {
                ValidateState();

                // A multi-cell range always reports Bottom, whatever its cells hold, so reading
                // this value tells nothing about individual cells in a block.
                if (IsSingleCell)
                    return Style.VerticalAlignment;
                else
                    return VerticalAlignType.Bottom;
            }
            set
            {
                ValidateState();

                if (IsSingleCell)
                {
                    Style.VerticalAlignment = value;
                    return;
                }

                // The write reaches every cell through a reused accessor, in the same way as the
                // Value2 setter.
                CellAccessor range = new CellAccessor(Application, worksheet);

                for (int i = FirstRow; i <= LastRow; i++)
                    for (int j = FirstColumn; j <= LastColumn; j++)
                    {
                        range.ResetRowColumn(i, j);
                        range.VerticalAlignment = value;
                    }
            }
        }


        public IWorksheet Worksheet 
        { 
            get 
            {
                ValidateState();
                return worksheet;
            }
        }
        #endregion

        #region Main properties with indexer

        /// <summary>
        /// Addresses are absolute row and column numbers checked by CheckRange. The worksheet's
        /// cell methods take column before row, so the arguments are swapped when passed down.
        /// </summary>
        public IXLSRange this[int row, int column]
        {
            get 
            {
                ValidateState();
                CheckRange(row, column);
                return worksheet.InnerGetCell(column, row);
            }
            set
            {
                ValidateState();
                CheckRange(row, column);
                // The explicit cast means an IXLSRange that is not an XlsRange throws
                // InvalidCastException before any cell is stored. SetChanged runs only after the
                // store succeeds.
                worksheet.InnerSetCell(column, row, (XlsRange)value);
                SetChanged();
            }
        }
        /// <summary>
        /// Rows are clamped first using the caller's column bounds, then columns using the already
        /// clamped rows, so the order of these four calls decides the result. A request that
        /// collapses to one cell returns that cell's own object rather than a new range, and
        /// AppImplementation.CreateRange takes row before column.
        /// </summary>
        public IXLSRange this[int row, int column, int lastRow, int lastColumn]
        {
            get
            {
                ValidateState();

                row = ClampRowIndex(row, column, lastColumn);
                lastRow = ClampRowIndex(lastRow, column, lastColumn);
                column = this.ClampColumnIndex(column, row, lastRow);
                lastColumn = this.ClampColumnIndex(lastColumn, row, lastRow);

                CheckRange(row, column);
                CheckRange(lastRow, lastColumn);

                if (row == lastRow && column == lastColumn)
                    return this[row, column];

                return AppImplementation.CreateRange(Parent, row, column, lastRow, lastColumn);
            }
        }
        public IXLSRange this[string name]
        {
            get 
            {
                return this[name, false];
            }
        }
        /// <summary>
        /// Resolution runs in order: sheet-qualified text, worksheet-level names, workbook-level
        /// names, then a plain address. The first match wins, so a defined name shadows an address
        /// with the same text.
        /// </summary>
        public IXLSRange this[string name, bool IsR1C1Notation]
        {
            get 
            {
                ValidateState();

                // ExtractSheetName takes the text by ref, so after this call name holds only the
                // part after the sheet qualifier.
                string worksheetName = CellKeyHelper.ExtractSheetName(ref name);

                if (worksheetName != null && worksheet.Name != worksheetName)
                    return FindWorksheet(worksheetName).AllocatedRange[name];

                INamedRange userRange = worksheet.Names[name];
                if (userRange != null)
                    return userRange.RefersToRange;

                userRange = m_book.Names[name];
                if (userRange != null)
                    return userRange.RefersToRange;

                // Name lookups above use the caller's original casing; only the address parsing
                // below sees the upper-cased text.
                name = name.ToUpper();
                if (IsR1C1Notation)
                    return ParseRange(name);

                int firstRow;
                int firstColumn;
                int lastRow;
                int lastColumn;
                // The returned code picks the shape: 1 means a single cell and 2 means an area,
                // which goes through the four-argument indexer and is clamped there. Any other
                // code ends in ArgumentException.
                int type = CellKeyHelper.ParseAddress(name, Workbook, out firstRow, out firstColumn, out lastRow, out lastColumn);
                
                switch (type)
                {
                    case 1: return this[firstRow, firstColumn]; 
                    case 2: return this[firstRow, firstColumn, lastRow, lastColumn]; 
                }

                throw new ArgumentException();
            }
        }
       
        #endregion

        #region Main methods

        public ConditionalFormats ConditionalFormats 
        { 
            get 
            {
                // The worksheet is parsed before the state check, so conditional formats are built
                // from loaded sheet data.
                worksheet.EnsureParsed();
                ValidateState();
                return AppImplementation.Create(this); 
            } 
        }

        public Validation DataValidation
        {
            get  
            {  
                ValidateState();
                // The validation object is cached on this range instance, so repeated reads return
                // the same object. A single cell builds it from the validation FindValidation
                // locates.
                if (IsSingleCell)
                {
                    if (m_dataValidation == null)
                    {
                        XlsValidation val = FindValidation();
                        m_dataValidation = AppImplementation.CreateValidation(this, val);
                    }
                    return (Validation)m_dataValidation;
                }

                // A multi-cell range keeps a separate cached Validation wrapping a validation
                // range created for this block.
                if (pendingValidation == null)
                    pendingValidation = new Validation(this, AppImplementation.CreateDataValidationRange(this));

                return pendingValidation;
            }
        }
        #endregion

        #region Boolean properties. To shape and XF lib

        /// <summary>
        /// True only when every cell carries both the Formula and Boolean flags. The first cell
        /// that lacks either flag ends the scan with false.
        /// </summary>
        public bool HasFormulaBoolValue
        {
            get
            {
                ValidateState();

                for (int row = Row, lastRow = LastRow; row <= lastRow; row++)
                    for (int column = Column, lastColumn = LastColumn; column <= lastColumn; column++)
                    {
                        // Flags are tested with bitwise masks, so a cell type may combine Formula
                        // with a result kind.
                        XlsWorksheet.TRangeValueType type = worksheet.GetCellType(row, column, true);

                        if ((type & XlsWorksheet.TRangeValueType.Formula) != XlsWorksheet.TRangeValueType.Formula)
                            return false;

                        if ((type & XlsWorksheet.TRangeValueType.Boolean) == XlsWorksheet.TRangeValueType.Boolean)
                            continue;
                        else
                            return false;
                    }

                return true;
            }
        }

        
        /// <summary>
        /// Same all-cells rule as above, with the String flag as the required result kind.
        /// </summary>
        public bool HasFormulaStringValue
        {
            get
            {
                ValidateState();

                for (int row = Row, lastRow = LastRow; row <= lastRow; row++)
                    for (int column = Column, lastColumn = LastColumn; column <= lastColumn; column++)
                    {
                        XlsWorksheet.TRangeValueType type = worksheet.GetCellType(row, column, true);

                        if ((type & XlsWorksheet.TRangeValueType.Formula) != XlsWorksheet.TRangeValueType.Formula)
                            return false;

                        if ((type & XlsWorksheet.TRangeValueType.String) != XlsWorksheet.TRangeValueType.String)
                            return false;
                    }

                return true;
            }
        }

        /// <summary>
        /// Same all-cells rule, requiring both the Formula and Error flags.
        /// </summary>
        public bool HasFormulaErrorValue
        {
            get
            {
                ValidateState();

                for (int row = Row, lastRow = LastRow; row <= lastRow; row++)
                    for (int column = Column, lastColumn = LastColumn; column <= lastColumn; column++)
                    {
                        XlsWorksheet.TRangeValueType type = worksheet.GetCellType(row, column, true);

                        if ((type & XlsWorksheet.TRangeValueType.Formula) != XlsWorksheet.TRangeValueType.Formula)
                            return false;

                        if ((type & XlsWorksheet.TRangeValueType.Error) == XlsWorksheet.TRangeValueType.Error)
                            continue;
                        else
                            return false;
                    }

                return true;
            }
        }

        /// <summary>
        /// A NaN from GetFormulaNumberValue means the cell has no numeric formula result, and that
        /// fails the check. Every numeric result must also classify as DateTime under the range's
        /// number format.
        /// </summary>
        public bool HasFormulaDateTime
        {
            get
            {
                ValidateState();

                for (int row = Row, lastRow = LastRow; row <= lastRow; row++)
                    for (int column = Column, lastColumn = LastColumn; column <= lastColumn; column++)
                    {
                        double val = worksheet.GetFormulaNumberValue(row, column);

                        if (double.IsNaN(val))
                            return false;

                        if (CellFormatType.DateTime == InnerNumberFormat.GetFormatType(val))
                            continue;
                        else
                            return false;
                    }

                return true;
            }
        }

       
        /// <summary>
        /// Mirror of HasFormulaDateTime: every cell needs a numeric formula result whose format
        /// type is not DateTime.
        /// </summary>
        public bool HasFormulaNumberValue
        {
            get
            {
                ValidateState();

                for (int row = Row, lastRow = LastRow; row <= lastRow; row++)
                    for (int column = Column, lastColumn = LastColumn; column <= lastColumn; column++)
                    {
                        double val = worksheet.GetFormulaNumberValue(row, column);

                        if (double.IsNaN(val))
                            return false;

                        if (CellFormatType.DateTime != InnerNumberFormat.GetFormatType(val))
                            continue;
                        else
                            return false;
                    }

                return true;
            }
        }

        public bool IsBlank 
        {
            get
            {
                ValidateState();

                for (int row = Row, lastRow = LastRow; row <= lastRow; row++)
                    for (int column = Column, lastColumn = LastColumn; column <= lastColumn; column++)
                    {
                        // Unlike the formula checks, this compares the whole cell type for
                        // equality, and it calls GetCellType with false.
                        if (XlsWorksheet.TRangeValueType.Blank == worksheet.GetCellType(row, column, false))
                            continue;
                        else
                            return false;
                    }
                
                return true;
            }
        }
        #endregion

        #region XF properties

        public bool HasPictures
        {
            get
            {
                ValidateState();

                if (!worksheet.HasPictures)
                    return false;

                // Rectangles use column as x and row as y. Widths add one because bounds are
                // inclusive: B2:C3 becomes x=2, y=2, width=2, height=2, covering columns 2 to 3.
                Rectangle range = new Rectangle(Column, Row, LastColumn - Column + 1, LastRow - Row + 1);
                foreach (IPictureShape shape in worksheet.Pictures)
                {
                    // Only ExcelPicture shapes take part; other picture shapes in the collection
                    // are skipped.
                    if (!(shape is ExcelPicture))
                        continue;

                    ExcelPicture picture = shape as ExcelPicture;
                    Rectangle pictureRange = new Rectangle(picture.LeftColumn, picture.TopRow, picture.RightColumn - picture.LeftColumn + 1, picture.BottomRow - picture.TopRow + 1);

                    // IntersectsWith needs real overlap. A picture whose left column is 4 does not
                    // touch the B2:C3 rectangle, which ends before x=4.
                    if (pictureRange.IntersectsWith(range))
                        return true; 
                }
                
                return false;
            }
        }

        public bool HasBoolean
        {
            get
            {
                ValidateState();

                for (int row = Row, lastRow = LastRow; row <= lastRow; row++)
                    for (int column = Column, lastColumn = LastColumn; column <= lastColumn; column++)
                    {
                        // Equality rather than a mask: a cell counts only when its whole type is
                        // exactly Boolean.
                        XlsWorksheet.TRangeValueType type = worksheet.GetCellType(row, column, false);
                        if (type == XlsWorksheet.TRangeValueType.Boolean)
                            continue;
                        else
                            return false;
                    }

                return true;
            }
        }

        public bool HasDateTime 
        {
            get
            {
                ValidateState();

                for (int row = Row, lastRow = LastRow; row <= lastRow; row++)
                    for (int column = Column, lastColumn = LastColumn; column <= lastColumn; column++)
                    {
                        // Plain cell numbers are used here, not formula results. A NaN, meaning
                        // the cell holds no number, makes the whole range fail.
                        double val = worksheet.GetNumber(row, column);
                        if (double.IsNaN(val))
                            return false;

                        if (CellFormatType.DateTime == InnerNumberFormat.GetFormatType(val))
                            continue;
                        else
                            return false;
                    }

                return true;
            }
        }

        /// <summary>
        /// Unlike the other checks, this is an any-cell test: it returns true on the first numeric
        /// cell that is not a date-time, and it skips non-numeric cells.
        /// </summary>
        public bool HasNumber
        {
            get
            {
                ValidateState();

                for (int row = Row, lastRow = LastRow; row <= lastRow; row++)
                    for (int column = Column, lastColumn = LastColumn; column <= lastColumn; column++)
                    {
                        double val = worksheet.GetNumber(row, column);
                        if (double.IsNaN(val))
                            continue;

                        CellFormatType formatType = InnerNumberFormat.GetFormatType(val);
                        // A zero under General format is classified again using 1, so a zero in a
                        // cell with a date format counts as a date-time and is skipped. For
                        // example, if the format gives DateTime for 1, the zero is treated as a
                        // date.
                        if (formatType == CellFormatType.General && val == 0)
                            formatType = InnerNumberFormat.GetFormatType(1);

                        if (formatType == CellFormatType.DateTime)
                            continue;

                        return true;
                    }

                // Reached when no cell held a non-date number, including ranges made only of
                // blanks, text or dates.
                return false;
            }
        }


        #endregion
    }
}
