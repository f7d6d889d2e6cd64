/*
 * Presents one data-validation view over every cell of a range that may be made of several
 * rectangles, by reading and writing each cell's own validation object. Each getter takes the
 * first cell's value as the reference and scans the cells; if any cell differs, it returns a fixed
 * fallback value instead of the common one. Each setter goes through SetForAll. SetForAll opens an
 * update that walks every rectangle cell by cell, begins an update on each cell's validation and
 * keeps it in a list. It then applies one setter delegate to each kept validation and ends the
 * update, which closes those validations and empties the list. The formula setters parse the text
 * once and hand the one token array to every cell.
 */
using System;
using MellaRio.Core;
using System.Drawing;
using System.Collections.Generic;

internal partial class DataValidationRange : MellaRio.Core.Spreadsheet.CommonWrapper, IFormulaHolder, MellaRio.Core.IDataValidation, MellaRio.Core.IExcelApplication
{
    /// <summary>
    /// Per-cell validations gathered by BeginCellUpdate while an update is open; SetForAll writes
    /// only to the objects in this list, and EndUpdate empties it.
    /// </summary>
    private IXLSRange range;
    /// <summary>
    /// Filled in the order ForEachRectangle visits cells, so EndUpdate closes the cell validations
    /// in the same order they were begun.
    /// </summary>
    private List<IDataValidation> validations = new List<IDataValidation>();

    /// <summary>
    /// The range is kept as given. GetApplication casts it to XlsRange and ForEachRectangle casts
    /// it to ICombinedRange, so both expect it to be those types.
    /// </summary>
    public DataValidationRange(IXLSRange range)
    {
        this.range = range;
    }

    /// <summary>
    /// Mixed state reads back as null. The first cell's title is the reference, and the scan
    /// compares it against every cell, the first included, using string value equality. For
    /// example, titles "A", "A", "B" give null, while "A", "A", "A" give "A". An empty Cells array
    /// makes Cells[0] throw IndexOutOfRangeException.
    /// </summary>
    string IDataValidation.InputTitle
    {
        get
        {
            string first = range.Cells[0].DataValidation.InputTitle;
            var cells = range.Cells; int index = 0, count = cells.Length;
            while (index < count)
            {
                IXLSRange cell = cells[index];
                if (cell.DataValidation.InputTitle != first)
                {
                    return null;
                }
                index++;
            }
            return first;
        }
        set
        {
            SetForAll(new ValidationSetter(SetInputTitle), value);
        }
    }

    /// <summary>
    /// Same pattern as InputTitle: the shared message, or null as soon as one cell's message
    /// differs.
    /// </summary>
    string IDataValidation.InputMessage
    {
        get
        {
            string first = range.Cells[0].DataValidation.InputMessage;
            var cells = range.Cells; int index = 0, count = cells.Length;
            while (index < count)
            {
                IXLSRange cell = cells[index];
                if (cell.DataValidation.InputMessage != first)
                {
                    return null;
                }
                index++;
            }
            return first;
        }
        set
        {
            SetForAll(new ValidationSetter(SetInputMessage), value);
        }
    }

    /// <summary>
    /// Null when any cell's error title differs from the first cell's.
    /// </summary>
    string IDataValidation.ErrorTitle
    {
        get
        {
            string first = range.Cells[0].DataValidation.ErrorTitle;
            var cells = range.Cells; int index = 0, count = cells.Length;
            while (index < count)
            {
                IXLSRange cell = cells[index];
                if (cell.DataValidation.ErrorTitle != first)
                {
                    return null;
                }
                index++;
            }
            return first;
        }
        set
        {
            SetForAll(new ValidationSetter(SetErrorTitle), value);
        }
    }

    /// <summary>
    /// Null when any cell's error message differs from the first cell's.
    /// </summary>
    string IDataValidation.ErrorMessage
    {
        get
        {
            string first = range.Cells[0].DataValidation.ErrorMessage;
            var cells = range.Cells; int index = 0, count = cells.Length;
            while (index < count)
            {
                IXLSRange cell = cells[index];
                if (cell.DataValidation.ErrorMessage != first)
                {
                    return null;
                }
                index++;
            }
            return first;
        }
        set
        {
            SetForAll(new ValidationSetter(SetErrorMessage), value);
        }
    }

    /// <summary>
    /// Unlike the other getters, this walks the bounding block from Row/Column to
    /// LastRow/LastColumn inclusive, through the range indexer rather than the Cells array. It
    /// compares each cell's Formula1 to that of the top-left cell. For rows 2..3 and columns 1..2
    /// it checks four cells, and one mismatch gives null.
    /// </summary>
    string IDataValidation.Formula1
    {
        get
        {
            string first = range[range.Row, range.Column].DataValidation.Formula1;
            int row = range.Row, lastRow = range.LastRow;
            while (row <= lastRow)
            {
                int column = range.Column, lastColumn = range.LastColumn;
                while (column <= lastColumn)
                {
                    if (range[row, column].DataValidation.Formula1 != first)
                    {
                        return null;
                    }
                    column++;
                }
                row++;
            }
            return first;
        }
        set
        {
            // Parsing needs the concrete workbook and worksheet types, so these casts throw
            // InvalidCastException when the range belongs to other implementations.
            MellaRio.Core.Spreadsheet.XlsWorkbook workbook = (MellaRio.Core.Spreadsheet.XlsWorkbook)range.Worksheet.Workbook;
            MellaRio.Core.Spreadsheet.FormulaUtil formulaUtil = workbook.FormulaUtil;
            // A leading '=' is taken off (UtilityMethods.RemoveEqualSign) before parsing. Text without '='
            // is parsed as it stands.
            if (value != null && value.Length > 0 && value[0] == '=')
            {
                value = MellaRio.Core.Spreadsheet.UtilityMethods.RemoveEqualSign(value);
            }
            // The text is parsed once against the range's worksheet. Value goes by ref, so the
            // parser may replace the string the caller's text is held in.
            MellaRio.Core.Parser.Biff_Records.Formula.Ptg[] tokens = MellaRio.Core.Spreadsheet.XlsValidation.cpo(ref value, null, (MellaRio.Core.Spreadsheet.XlsWorksheet)range.Worksheet, 0, 0);
            // Tokens are converted relative to the range's top-left row and column, and that
            // single converted array is what every cell's validation receives.
            tokens = formulaUtil.ToNativeTokens(tokens, range.Row, range.Column, workbook);
            SetForAll(new ValidationSetter(ForwardToFormula2Tokens), tokens);
        }
    }

    /// <summary>
    /// DateTime.MinValue stands for mixed dates, so it cannot be told apart from every cell really
    /// holding MinValue.
    /// </summary>
    DateTime IDataValidation.DateTime1
    {
        get
        {
            DateTime first = range.Cells[0].DataValidation.DateTime1;
            var cells = range.Cells; int index = 0, count = cells.Length;
            while (index < count)
            {
                IXLSRange cell = cells[index];
                if (cell.DataValidation.DateTime1 != first)
                {
                    return DateTime.MinValue;
                }
                index++;
            }
            return first;
        }
        set
        {
            SetForAll(new ValidationSetter(SetDateTime1), value);
        }
    }

    /// <summary>
    /// Compares through the Cells array like the text getters, not over the bounding block the
    /// Formula1 getter uses; any mismatch gives null.
    /// </summary>
    string IDataValidation.Formula2
    {
        get
        {
            string first = range.Cells[0].DataValidation.Formula2;
            var cells = range.Cells; int index = 0, count = cells.Length;
            while (index < count)
            {
                IXLSRange cell = cells[index];
                if (cell.DataValidation.Formula2 != first)
                {
                    return null;
                }
                index++;
            }
            return first;
        }
        set
        {
            // Same parse-and-convert path as the Formula1 setter, including removal of a leading
            // '=' before parsing.
            MellaRio.Core.Spreadsheet.XlsWorkbook workbook = (MellaRio.Core.Spreadsheet.XlsWorkbook)range.Worksheet.Workbook;
            MellaRio.Core.Spreadsheet.FormulaUtil formulaUtil = workbook.FormulaUtil;
            if (value != null && value.Length > 0 && value[0] == '=')
            {
                value = MellaRio.Core.Spreadsheet.UtilityMethods.RemoveEqualSign(value);
            }
            MellaRio.Core.Parser.Biff_Records.Formula.Ptg[] tokens = MellaRio.Core.Spreadsheet.XlsValidation.cpo(ref value, null, (MellaRio.Core.Spreadsheet.XlsWorksheet)range.Worksheet, 0, 0);
            tokens = formulaUtil.ToNativeTokens(tokens, range.Row, range.Column, workbook);
            SetForAll(new ValidationSetter(ForwardToFormula1Tokens), tokens);
        }
    }

    /// <summary>
    /// DateTime.MinValue marks differing second dates.
    /// </summary>
    DateTime IDataValidation.DateTime2
    {
        get
        {
            DateTime first = range.Cells[0].DataValidation.DateTime2;
            var cells = range.Cells; int index = 0, count = cells.Length;
            while (index < count)
            {
                IXLSRange cell = cells[index];
                if (cell.DataValidation.DateTime2 != first)
                {
                    return DateTime.MinValue;
                }
                index++;
            }
            return first;
        }
        set
        {
            SetForAll(new ValidationSetter(SetDateTime2), value);
        }
    }

    /// <summary>
    /// Mixed allow types read back as CellDataType.Any, so a caller cannot tell a mixed range from
    /// one whose cells all hold Any.
    /// </summary>
    MellaRio.CellDataType IDataValidation.AllowType
    {
        get
        {
            MellaRio.CellDataType first = range.Cells[0].DataValidation.AllowType;
            var cells = range.Cells; int index = 0, count = cells.Length;
            while (index < count)
            {
                IXLSRange cell = cells[index];
                if (cell.DataValidation.AllowType != first)
                {
                    return MellaRio.CellDataType.Any;
                }
                index++;
            }
            return first;
        }
        set
        {
            SetForAll(new ValidationSetter(SetAllowType), value);
        }
    }

    /// <summary>
    /// Mixed operators read back as Between, which is indistinguishable from a range where every
    /// cell uses Between.
    /// </summary>
    MellaRio.ValidationComparisonOperator IDataValidation.CompareOperator
    {
        get
        {
            MellaRio.ValidationComparisonOperator first = range.Cells[0].DataValidation.CompareOperator;
            var cells = range.Cells; int index = 0, count = cells.Length;
            while (index < count)
            {
                IXLSRange cell = cells[index];
                if (cell.DataValidation.CompareOperator != first)
                {
                    return MellaRio.ValidationComparisonOperator.Between;
                }
                index++;
            }
            return first;
        }
        set
        {
            SetForAll(new ValidationSetter(SetCompareOperator), value);
        }
    }

    /// <summary>
    /// For this and the other bool getters, mixed values read back as false. True is returned only
    /// when every cell holds true.
    /// </summary>
    bool IDataValidation.IsListInFormula
    {
        get
        {
            bool first = range.Cells[0].DataValidation.IsListInFormula;
            var cells = range.Cells; int index = 0, count = cells.Length;
            while (index < count)
            {
                IXLSRange cell = cells[index];
                if (cell.DataValidation.IsListInFormula != first)
                {
                    return false;
                }
                index++;
            }
            return first;
        }
        set
        {
            SetForAll(new ValidationSetter(SetIsListInFormula), value);
        }
    }

    /// <summary>
    /// False when the cells disagree, as for IsListInFormula.
    /// </summary>
    bool IDataValidation.IgnoreBlank
    {
        get
        {
            bool first = range.Cells[0].DataValidation.IgnoreBlank;
            var cells = range.Cells; int index = 0, count = cells.Length;
            while (index < count)
            {
                IXLSRange cell = cells[index];
                if (cell.DataValidation.IgnoreBlank != first)
                {
                    return false;
                }
                index++;
            }
            return first;
        }
        set
        {
            SetForAll(new ValidationSetter(SetIgnoreBlank), value);
        }
    }

    bool IDataValidation.IsSuppressDropDownArrow
    {
        get
        {
            bool first = range.Cells[0].DataValidation.IsSuppressDropDownArrow;
            var cells = range.Cells; int index = 0, count = cells.Length;
            while (index < count)
            {
                IXLSRange cell = cells[index];
                if (cell.DataValidation.IsSuppressDropDownArrow != first)
                {
                    return false;
                }
                index++;
            }
            return first;
        }
        set
        {
            SetForAll(new ValidationSetter(SetIsSuppressDropDownArrow), value);
        }
    }

    bool IDataValidation.ShowInput
    {
        get
        {
            bool first = range.Cells[0].DataValidation.ShowInput;
            var cells = range.Cells; int index = 0, count = cells.Length;
            while (index < count)
            {
                IXLSRange cell = cells[index];
                if (cell.DataValidation.ShowInput != first)
                {
                    return false;
                }
                index++;
            }
            return first;
        }
        set
        {
            SetForAll(new ValidationSetter(SetShowInput), value);
        }
    }

    bool IDataValidation.ShowError
    {
        get
        {
            bool first = range.Cells[0].DataValidation.ShowError;
            var cells = range.Cells; int index = 0, count = cells.Length;
            while (index < count)
            {
                IXLSRange cell = cells[index];
                if (cell.DataValidation.ShowError != first)
                {
                    return false;
                }
                index++;
            }
            return first;
        }
        set
        {
            SetForAll(new ValidationSetter(SetShowError), value);
        }
    }

    /// <summary>
    /// int.MinValue marks differing horizontal positions; a real position equal to int.MinValue
    /// would look the same.
    /// </summary>
    int IDataValidation.PromptBoxHPosition
    {
        get
        {
            int first = range.Cells[0].DataValidation.PromptBoxHPosition;
            var cells = range.Cells; int index = 0, count = cells.Length;
            while (index < count)
            {
                IXLSRange cell = cells[index];
                if (cell.DataValidation.PromptBoxHPosition != first)
                {
                    return int.MinValue;
                }
                index++;
            }
            return first;
        }
        set
        {
            SetForAll(new ValidationSetter(SetPromptBoxHPosition), value);
        }
    }

    /// <summary>
    /// int.MinValue marks differing vertical positions.
    /// </summary>
    int IDataValidation.PromptBoxVPosition
    {
        get
        {
            int first = range.Cells[0].DataValidation.PromptBoxVPosition;
            var cells = range.Cells; int index = 0, count = cells.Length;
            while (index < count)
            {
                IXLSRange cell = cells[index];
                if (cell.DataValidation.PromptBoxVPosition != first)
                {
                    return int.MinValue;
                }
                index++;
            }
            return first;
        }
        set
        {
            SetForAll(new ValidationSetter(SetPromptBoxVPosition), value);
        }
    }

    bool IDataValidation.IsInputVisible
    {
        get
        {
            bool first = range.Cells[0].DataValidation.IsInputVisible;
            var cells = range.Cells; int index = 0, count = cells.Length;
            while (index < count)
            {
                IXLSRange cell = cells[index];
                if (cell.DataValidation.IsInputVisible != first)
                {
                    return false;
                }
                index++;
            }
            return first;
        }
        set
        {
            SetForAll(new ValidationSetter(SetIsInputVisible), value);
        }
    }

    bool IDataValidation.IsInputPositionFixed
    {
        get
        {
            bool first = range.Cells[0].DataValidation.IsInputPositionFixed;
            var cells = range.Cells; int index = 0, count = cells.Length;
            while (index < count)
            {
                IXLSRange cell = cells[index];
                if (cell.DataValidation.IsInputPositionFixed != first)
                {
                    return false;
                }
                index++;
            }
            return first;
        }
        set
        {
            SetForAll(new ValidationSetter(SetIsInputPositionFixed), value);
        }
    }

    /// <summary>
    /// Mixed alert styles read back as Stop.
    /// </summary>
    MellaRio.AlertStyleType IDataValidation.AlertStyle
    {
        get
        {
            MellaRio.AlertStyleType first = range.Cells[0].DataValidation.AlertStyle;
            var cells = range.Cells; int index = 0, count = cells.Length;
            while (index < count)
            {
                IXLSRange cell = cells[index];
                if (cell.DataValidation.AlertStyle != first)
                {
                    return MellaRio.AlertStyleType.Stop;
                }
                index++;
            }
            return first;
        }
        set
        {
            SetForAll(new ValidationSetter(SetAlertStyle), value);
        }
    }

    /// <summary>
    /// Only the first cell's list is consulted. It is returned when the range-wide Formula1 equals
    /// the first cell's Formula1, which holds whenever every cell in the block shares that formula.
    /// Otherwise the result is null, as it is when the first cell has no list.
    /// </summary>
    string[] IDataValidation.Values
    {
        get
        {
            string[] values = range.Cells[0].DataValidation.Values;
            if (values == null)
            {
                return null;
            }
            if (((IDataValidation)this).Formula1 == range.Cells[0].DataValidation.Formula1)
            {
                return values;
            }
            return null;
        }
        set
        {
            SetForAll(new ValidationSetter(SetValues), value);
        }
    }

    /// <summary>
    /// Same rule as Values: the first cell's DataRange is returned only when the range-wide
    /// Formula1 matches the first cell's.
    /// </summary>
    IXLSRange IDataValidation.DataRange
    {
        get
        {
            IXLSRange dataRange = range.Cells[0].DataValidation.DataRange;
            if (dataRange == null)
            {
                return null;
            }
            if (((IDataValidation)this).Formula1 == range.Cells[0].DataValidation.Formula1)
            {
                return dataRange;
            }
            return null;
        }
        set
        {
            SetForAll(new ValidationSetter(SetDataRange), value);
        }
    }

    /// <summary>
    /// Requires range to be an XlsRange. Otherwise the as-cast gives null and reading Application
    /// throws NullReferenceException.
    /// </summary>
    public IApplicationContext GetApplication()
    {
        return (range as MellaRio.Core.Spreadsheet.XlsRange).Application;
    }

    /// <summary>
    /// The wrapped range itself is reported as the parent.
    /// </summary>
    object MellaRio.Core.IExcelApplication.Parent
    {
        get
        {
            return range;
        }
    }

    /// <summary>
    /// Applies the given tokens to every cell validation inside one SetForAll update. No parsing or
    /// token conversion happens here, so the tokens must already be in their final form.
    /// </summary>
    public void SetFormula1Tokens(MellaRio.Core.Parser.Biff_Records.Formula.Ptg[] tokens)
    {
        SetForAll(new ValidationSetter(ForwardToFormula2Tokens), tokens);
    }

    public void SetFormula2Tokens(MellaRio.Core.Parser.Biff_Records.Formula.Ptg[] tokens)
    {
        SetForAll(new ValidationSetter(ForwardToFormula1Tokens), tokens);
    }

    /// <summary>
    /// The check runs before base.BeginUpdate, so it sees BeginCallsCount as it stood before this
    /// call. Cells are gathered only when that count is zero. A call made while the count is
    /// non-zero leaves the list as it is, so no cell's update is begun twice.
    /// </summary>
    public override void BeginUpdate()
    {
        if (BeginCallsCount == 0)
        {
            // Each cell's validation opens its own update here and is kept so EndUpdate can close
            // it.
            ForEachRectangle(new RectangleCellAction(BeginCellUpdate));
        }
        base.BeginUpdate();
    }

    /// <summary>
    /// base.EndUpdate runs first, so the zero check sees the count after this call. Only then are
    /// the cell validations closed, in the order they were begun. Clearing the list matters because
    /// the next zero-count BeginUpdate appends again; without Clear each cell would be listed twice
    /// and get EndUpdate twice.
    /// </summary>
    public override void EndUpdate()
    {
        base.EndUpdate();
        if (BeginCallsCount == 0)
        {
            int index = 0, count = validations.Count;
            while (index < count)
            {
                validations[index].EndUpdate();
                index++;
            }
            validations.Clear();
        }
    }

    /// <summary>
    /// The rectangles come from the ICombinedRange view, so a range made of separate blocks is
    /// visited block by block. Nothing removes repeats, so a cell lying in two overlapping
    /// rectangles is visited once per rectangle.
    /// </summary>
    private void ForEachRectangle(RectangleCellAction action)
    {
        Rectangle[] rectangles = (range as MellaRio.Core.ICombinedRange).GetRectangles();
        int index = 0, count = rectangles.Length;
        while (index < count)
        {
            Rectangle rectangle = rectangles[index];
            ForEachCell(rectangle, action);
            index++;
        }
    }

    /// <summary>
    /// Rows and columns are the rectangle edges plus one, with Bottom and Right included. A wide
    /// rectangle (Height &lt; Width) is walked row by row; a tall or square one is walked column by
    /// column. Example: Top 0, Height 0, Left 2, Width 3 gives Bottom 0 and Right 5, so row 1 with
    /// columns 3 to 6. It is walked row by row because 0 &lt; 3.
    /// </summary>
    private void ForEachCell(Rectangle rectangle, RectangleCellAction action)
    {
        int firstRow = rectangle.Top + 1, lastRow = rectangle.Bottom + 1;
        int firstColumn = rectangle.Left + 1, lastColumn = rectangle.Right + 1;
        if (rectangle.Height < rectangle.Width)
        {
            int row = firstRow;
            while (row <= lastRow)
            {
                int column = firstColumn;
                while (column <= lastColumn)
                {
                    action.Invoke(row, column);
                    column++;
                }
                row++;
            }
        }
        else
        {
            int column = firstColumn;
            while (column <= lastColumn)
            {
                int row = firstRow;
                while (row <= lastRow)
                {
                    action.Invoke(row, column);
                    row++;
                }
                column++;
            }
        }
    }

    /// <summary>
    /// Reads the validation through the worksheet at sheet coordinates, not through the range
    /// indexer. It begins that validation's update and keeps it so SetForAll can write to it and
    /// EndUpdate can close it.
    /// </summary>
    private void BeginCellUpdate(int row, int column)
    {
        MellaRio.Core.IDataValidation validation = range.Worksheet[row, column].DataValidation;
        validation.BeginUpdate();
        validations.Add(validation);
    }

    /// <summary>
    /// The setter reaches only the validations gathered in the list, so it must run between
    /// BeginUpdate and EndUpdate. If the caller already has an update open, the list already holds
    /// the cells, and their updates stay open until the caller's own EndUpdate brings the count
    /// back to zero.
    /// </summary>
    private void SetForAll(ValidationSetter setter, object value)
    {
        BeginUpdate();
        int index = 0, count = validations.Count;
        while (index < count)
        {
            IDataValidation validation = validations[index];
            setter(validation, value);
            index++;
        }
        EndUpdate();
    }

    /// <summary>
    /// The string setters use as, so a value of another type becomes null rather than throwing.
    /// </summary>
    private void SetInputTitle(IDataValidation validation, object value)
    {
        validation.InputTitle = value as string;
    }

    private void SetInputMessage(IDataValidation validation, object value)
    {
        validation.InputMessage = value as string;
    }

    private void SetErrorTitle(IDataValidation validation, object value)
    {
        validation.ErrorTitle = value as string;
    }

    private void SetErrorMessage(IDataValidation validation, object value)
    {
        validation.ErrorMessage = value as string;
    }

    /// <summary>
    /// The value-type setters unbox with a cast, so a null value throws NullReferenceException and
    /// a value of another type throws InvalidCastException.
    /// </summary>
    private void SetDateTime1(IDataValidation validation, object value)
    {
        validation.DateTime1 = (DateTime)value;
    }

    private void SetDateTime2(IDataValidation validation, object value)
    {
        validation.DateTime2 = (DateTime)value;
    }

    private void SetAllowType(IDataValidation validation, object value)
    {
        validation.AllowType = (MellaRio.CellDataType)value;
    }

    private void SetCompareOperator(IDataValidation validation, object value)
    {
        validation.CompareOperator = (MellaRio.ValidationComparisonOperator)value;
    }

    /// <summary>
    /// Unboxes to bool; a null or non-bool value throws.
    /// </summary>
    private void SetIsListInFormula(IDataValidation validation, object value)
    {
        validation.IsListInFormula = (bool)value;
    }

    private void SetIgnoreBlank(IDataValidation validation, object value)
    {
        validation.IgnoreBlank = (bool)value;
    }

    private void SetIsSuppressDropDownArrow(IDataValidation validation, object value)
    {
        validation.IsSuppressDropDownArrow = (bool)value;
    }

    private void SetShowInput(IDataValidation validation, object value)
    {
        validation.ShowInput = (bool)value;
    }

    private void SetShowError(IDataValidation validation, object value)
    {
        validation.ShowError = (bool)value;
    }

    /// <summary>
    /// Unboxes to int, so a boxed long or short throws InvalidCastException even when its number
    /// would fit.
    /// </summary>
    private void SetPromptBoxHPosition(IDataValidation validation, object value)
    {
        validation.PromptBoxHPosition = (int)value;
    }

    private void SetPromptBoxVPosition(IDataValidation validation, object value)
    {
        validation.PromptBoxVPosition = (int)value;
    }

    private void SetIsInputVisible(IDataValidation validation, object value)
    {
        validation.IsInputVisible = (bool)value;
    }

    private void SetIsInputPositionFixed(IDataValidation validation, object value)
    {
        validation.IsInputPositionFixed = (bool)value;
    }

    private void SetAlertStyle(IDataValidation validation, object value)
    {
        validation.AlertStyle = (MellaRio.AlertStyleType)value;
    }

    /// <summary>
    /// The array cast lets null through but throws InvalidCastException for a value of any other
    /// type.
    /// </summary>
    private void SetValues(IDataValidation validation, object value)
    {
        validation.Values = (string[])value;
    }

    /// <summary>
    /// Anything that is not an IXLSRange is written as null.
    /// </summary>
    private void SetDataRange(IDataValidation validation, object value)
    {
        validation.DataRange = value as IXLSRange;
    }

    /// <summary>
    /// The validation is cast through object to IFormulaHolder, which throws InvalidCastException
    /// if a cell validation does not implement it. A value that is not a token array arrives as
    /// null.
    /// </summary>
    private void ForwardToFormula2Tokens(IDataValidation validation, object value)
    {
        ((IFormulaHolder)(object)validation).SetFormula2Tokens(value as MellaRio.Core.Parser.Biff_Records.Formula.Ptg[]);
    }

    /// <summary>
    /// Same cast rule as ForwardToFormula2Tokens: the cell validation must implement
    /// IFormulaHolder.
    /// </summary>
    private void ForwardToFormula1Tokens(IDataValidation validation, object value)
    {
        ((IFormulaHolder)(object)validation).SetFormula1Tokens(value as MellaRio.Core.Parser.Biff_Records.Formula.Ptg[]);
    }

    /// <summary>
    /// Shared by every Set method, so SetForAll can apply any property; the value travels boxed as
    /// object and each setter casts it back.
    /// </summary>
    private delegate void ValidationSetter(IDataValidation validation, object value);

    /// <summary>
    /// Receives the row and column already shifted by one from the rectangle's coordinates.
    /// </summary>
    private delegate void RectangleCellAction(int row, int column);
}
