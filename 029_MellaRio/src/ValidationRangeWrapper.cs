/*
 * Presents one data-validation view over a whole range of cells by forwarding each IDataValidation
 * property to the validation of every cell in that range. Getters read the first cell and compare
 * it with the rest, returning a fixed fallback value when the cells disagree. Setters go through
 * SetValidationProperty: BeginUpdate walks the range's rectangles and collects each cell's
 * validation (opening an update on it), the typed setter delegate is applied to every collected
 * entry, and EndUpdate closes those cell updates and empties the list. Formula setters first turn
 * text into Ptg tokens relative to the range's top-left cell.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Parser.Biff_Records.Formula;

/// <summary>
/// Represents the data validation of a whole range.
/// </summary>
internal partial class ValidationRangeWrapper : CommonWrapper, IFormulaHolder
{
    #region Fields

    /// <summary>
    /// Range whose cells are read by the getters and whose rectangles decide which cell validations
    /// the setters touch; it is also returned as Parent.
    /// </summary>
    private IXLSRange m_range;
    /// <summary>
    /// Cell validations opened by the outermost BeginUpdate; each entry has had BeginUpdate called
    /// on it and is ended and removed by the matching outermost EndUpdate.
    /// </summary>
    private List<IDataValidation> m_dataValidations = new List<IDataValidation>();

    #endregion   //Fields

    /// <summary>
    /// Only stores the range; no cell validation is read or opened until a getter, setter or
    /// BeginUpdate runs.
    /// </summary>
    public ValidationRangeWrapper(IXLSRange range)
    {
        m_range = range;
    }

    #region IDataValidation Members

    /// <summary>
    /// Getters take Cells[0] as the reference, so the range must hold at least one cell or indexing
    /// throws; here a mismatch in any cell yields null instead of a title.
    /// </summary>
    string IDataValidation.InputTitle
    {
        get
        {
            string value = m_range.Cells[0].DataValidation.InputTitle;
            IXLSRange[] ranges = m_range.Cells;
            foreach (IXLSRange range in ranges)
            {
                if (range.DataValidation.InputTitle != value)
                {
                    return null;
                }
            }
            return value;
        }
        set
        {
            // Setters box the value and hand it to SetValidationProperty together with a typed
            // delegate that unboxes it for each cell.
            SetValidationProperty(SetInputTitle, value);
        }
    }
    /// <summary>
    /// Same rule as InputTitle: the shared message, or null as soon as one cell differs.
    /// </summary>
    string IDataValidation.InputMessage
    {
        get
        {
            string value = m_range.Cells[0].DataValidation.InputMessage;
            IXLSRange[] ranges = m_range.Cells;
            foreach (IXLSRange range in ranges)
            {
                if (range.DataValidation.InputMessage != value)
                {
                    return null;
                }
            }
            return value;
        }
        set
        {
            SetValidationProperty(SetInputMessage, value);
        }
    }
    /// <summary>
    /// Null here means either the cells disagree or they all hold null.
    /// </summary>
    string IDataValidation.ErrorTitle
    {
        get
        {
            string value = m_range.Cells[0].DataValidation.ErrorTitle;
            IXLSRange[] ranges = m_range.Cells;
            foreach (IXLSRange range in ranges)
            {
                if (range.DataValidation.ErrorTitle != value)
                {
                    return null;
                }
            }
            return value;
        }
        set
        {
            SetValidationProperty(SetErrorTitle, value);
        }
    }
    string IDataValidation.ErrorMessage
    {
        get
        {
            string value = m_range.Cells[0].DataValidation.ErrorMessage;
            IXLSRange[] ranges = m_range.Cells;
            foreach (IXLSRange range in ranges)
            {
                if (range.DataValidation.ErrorMessage != value)
                {
                    return null;
                }
            }
            return value;
        }
        set
        {
            SetValidationProperty(SetErrorMessage, value);
        }
    }

    /// <summary>
    /// Unlike the other getters this walks the range by row and column indexes from Row/Column to
    /// LastRow/LastColumn instead of through Cells.
    /// </summary>
    string IDataValidation.Formula1
    {
        get
        {
            // The top-left cell, addressed through the range indexer, is the reference value every
            // other cell must match.
            string value = m_range[m_range.Row, m_range.Column].DataValidation.Formula1;
            for (int j = m_range.Row; j <= m_range.LastRow; j++)
                for (int i = m_range.Column; i <= m_range.LastColumn; i++)
                    if (m_range[j, i].DataValidation.Formula1 != value)
                        return null;
            return value;

        }
        set
        {
            // The formula text is turned into tokens once here, and the same token array is then
            // given to every cell.
            XlsWorkbook sheetWorkbook = (XlsWorkbook)m_range.Worksheet.Workbook;
            FormulaUtil sheetUtil = sheetWorkbook.FormulaUtil;
            Ptg[] tokenNumbers;

            // A leading '=' is removed before conversion; null and empty strings skip this check
            // and are passed on as they are.
            if (value != null && value.Length > 0)
            {
                if (value[0] == '=')
                    value = UtilityMethods.RemoveEqualSign(value);
            }
            // Tokens are first built with a 0,0 origin and then re-parsed with the range's Row and
            // Column, so they are produced for the top-left cell of the range.
            tokenNumbers = XlsValidation.ConvertFormulaToPtg(ref value,
         null, (XlsWorksheet)m_range.Worksheet, 0, 0);
            tokenNumbers = sheetUtil.ParseStringFormula(tokenNumbers, m_range.Row,
       m_range.Column, sheetWorkbook);
            // Every collected cell receives the same Ptg[] instance through ApplyFormulaTokenList.
            SetValidationProperty(ApplyFormulaTokenList, tokenNumbers);
        }
    }

    /// <summary>
    /// DateTime.MinValue stands for mixed values, so it cannot be told apart from cells that all
    /// really hold MinValue.
    /// </summary>
    DateTime IDataValidation.DateTime1
    {
        get
        {
            DateTime value = m_range.Cells[0].DataValidation.DateTime1;
            foreach (IXLSRange cell in m_range.Cells)
            {
                if (cell.DataValidation.DateTime1 != value)
                    return DateTime.MinValue;
            }
            return value;
        }
        set
        {
            SetValidationProperty(SetDateTime1, value);
        }
    }
    /// <summary>
    /// Compared through Cells, unlike Formula1; null when any cell's text differs.
    /// </summary>
    string IDataValidation.Formula2
    {
        get
        {
            string value = m_range.Cells[0].DataValidation.Formula2;
            foreach (IXLSRange cell in m_range.Cells)
            {
                if (cell.DataValidation.Formula2 != value)
                    return null;
            }
            return value;
        }
        set
        {
            // Same conversion as the Formula1 setter, but the tokens reach the cells through
            // ApplyFormulaTokens.
            XlsWorkbook sheetWorkbook = (XlsWorkbook)m_range.Worksheet.Workbook;
            FormulaUtil sheetUtil = sheetWorkbook.FormulaUtil;
            Ptg[] tokenNumbers;

            if (value != null && value.Length > 0)
            {
                if (value[0] == '=')
                {
                    value = UtilityMethods.RemoveEqualSign(value);
                }
            }
            tokenNumbers = XlsValidation.ConvertFormulaToPtg(ref value,
                null, (XlsWorksheet)m_range.Worksheet, 0, 0);
            tokenNumbers = sheetUtil.ParseStringFormula(tokenNumbers, m_range.Row,
           m_range.Column, sheetWorkbook);
            SetValidationProperty(ApplyFormulaTokens, tokenNumbers);
        }
    }
    /// <summary>
    /// Mixed values again collapse to DateTime.MinValue.
    /// </summary>
    DateTime IDataValidation.DateTime2
    {
        get
        {
            DateTime value = m_range.Cells[0].DataValidation.DateTime2;

            foreach (IXLSRange cell in m_range.Cells)
            {
                if (cell.DataValidation.DateTime2 != value)
                    return DateTime.MinValue;
            }
            return value;

        }
        set
        {
            SetValidationProperty(SetDateTime2, value);
        }
    }
    /// <summary>
    /// Mixed allow types are reported as CellDataType.Any.
    /// </summary>
    CellDataType IDataValidation.AllowType
    {
        get
        {
            CellDataType value = m_range.Cells[0].DataValidation.AllowType;
            IXLSRange[] ranges = m_range.Cells;

            foreach (IXLSRange range in ranges)
            {
                if (range.DataValidation.AllowType != value)
                    return CellDataType.Any;
            }

            return value;
        }
        set
        {
            SetValidationProperty(SetAllowType, value);
        }
    }

    /// <summary>
    /// Mixed operators are reported as Between, the same as a range where every cell really uses
    /// Between.
    /// </summary>
    ValidationComparisonOperator IDataValidation.CompareOperator
    {
        get
        {
            ValidationComparisonOperator value = m_range.Cells[0].DataValidation.CompareOperator;
            IXLSRange[] ranges = m_range.Cells;

            foreach (IXLSRange range in ranges)
            {
                if (range.DataValidation.CompareOperator != value)
                    return ValidationComparisonOperator.Between;
            }
            return value;
        }
        set
        {
            SetValidationProperty(SetCompareOperator, value);
        }
    }
    /// <summary>
    /// The bool getters return false when the cells disagree, so false means either all false or
    /// mixed; only true is reliable.
    /// </summary>
    bool IDataValidation.IsListInFormula
    {
        get
        {
            bool value = m_range.Cells[0].DataValidation.IsListInFormula;
            IXLSRange[] ranges = m_range.Cells;

            foreach (IXLSRange range in ranges)
            {
                if (range.DataValidation.IsListInFormula != value)
                    return false;
            }
            return value;
        }
        set
        {
            SetValidationProperty(SetIsListInFormula, value);
        }
    }
    /// <summary>
    /// Mixed IgnoreBlank values read as false.
    /// </summary>
    bool IDataValidation.IgnoreBlank
    {
        get
        {
            bool value = m_range.Cells[0].DataValidation.IgnoreBlank;
            IXLSRange[] ranges = m_range.Cells;

            foreach (IXLSRange range in ranges)
            {
                if (range.DataValidation.IgnoreBlank != value)
                    return false;
            }
            return value;
        }
        set
        {
            SetValidationProperty(SetIgnoreBlank, value);

        }
    }
    /// <summary>
    /// Mixed values read as false.
    /// </summary>
    bool IDataValidation.IsSuppressDropDownArrow
    {
        get
        {
            bool value = m_range.Cells[0].DataValidation.IsSuppressDropDownArrow;
            IXLSRange[] ranges = m_range.Cells;

            foreach (IXLSRange range in ranges)
            {
                if (range.DataValidation.IsSuppressDropDownArrow != value)
                    return false;
            }
            return value;
        }
        set
        {
            SetValidationProperty(SetIsSuppressDropDownArrow, value);
        }
    }
    /// <summary>
    /// Mixed values read as false.
    /// </summary>
    bool IDataValidation.ShowInput
    {
        get
        {
            bool value = m_range.Cells[0].DataValidation.ShowInput;
            IXLSRange[] ranges = m_range.Cells;
            foreach (IXLSRange range in ranges)
            {
                if (range.DataValidation.ShowInput != value)
                    return false;
            }
            return value;

        }
        set
        {
            SetValidationProperty(SetShowInput, value);
        }
    }

    /// <summary>
    /// Mixed values read as false.
    /// </summary>
    bool IDataValidation.ShowError
    {
        get
        {
            bool value = m_range.Cells[0].DataValidation.ShowError;
            IXLSRange[] ranges = m_range.Cells;

            foreach (IXLSRange range in ranges)
            {
                if (range.DataValidation.ShowError != value)
                    return false;
            }
            return value;
        }
        set
        {
            SetValidationProperty(SetShowError, value);
        }
    }
    /// <summary>
    /// int.MinValue marks horizontal positions that differ between cells.
    /// </summary>
    int IDataValidation.PromptBoxHPosition
    {
        get
        {
            int value = m_range.Cells[0].DataValidation.PromptBoxHPosition;
            IXLSRange[] ranges = m_range.Cells;
            foreach (IXLSRange range in ranges)
            {
                if (range.DataValidation.PromptBoxHPosition != value)
                    return int.MinValue;
            }
            return value;
        }
        set
        {
            SetValidationProperty(SetPromptBoxHPosition, value);
        }
    }
    /// <summary>
    /// int.MinValue marks vertical positions that differ between cells.
    /// </summary>
    int IDataValidation.PromptBoxVPosition
    {
        get
        {
            int value = m_range.Cells[0].DataValidation.PromptBoxVPosition;
            IXLSRange[] ranges = m_range.Cells;
            foreach (IXLSRange range in ranges)
            {
                if (range.DataValidation.PromptBoxVPosition != value)
                    return int.MinValue;
            }
            return value;
        }
        set
        {
            SetValidationProperty(SetPromptBoxVPosition, value);
        }
    }
    /// <summary>
    /// Mixed values read as false.
    /// </summary>
    bool IDataValidation.IsInputVisible
    {
        get
        {
            bool value = m_range.Cells[0].DataValidation.IsInputVisible;
            IXLSRange[] ranges = m_range.Cells;
            foreach (IXLSRange range in ranges)
            {
                if (range.DataValidation.IsInputVisible != value)
                    return false;
            }

            return value;
        }
        set
        {
            SetValidationProperty(SetIsInputVisible, value);
        }
    }
    /// <summary>
    /// Mixed values read as false.
    /// </summary>
    bool IDataValidation.IsInputPositionFixed
    {
        get
        {
            bool value = m_range.Cells[0].DataValidation.IsInputPositionFixed;
            IXLSRange[] ranges = m_range.Cells;

            foreach (IXLSRange range in ranges)
            {
                if (range.DataValidation.IsInputPositionFixed != value)
                    return false;
            }

            return value;
        }
        set
        {
            SetValidationProperty(SetIsInputPositionFixed, value);
        }
    }

    /// <summary>
    /// Mixed alert styles read as Stop, indistinguishable from a range that is all Stop.
    /// </summary>
    AlertStyleType IDataValidation.AlertStyle
    {
        get
        {
            AlertStyleType value = m_range.Cells[0].DataValidation.AlertStyle;
            IXLSRange[] ranges = m_range.Cells;

            foreach (IXLSRange range in ranges)
            {
                if (range.DataValidation.AlertStyle != value)
                    return AlertStyleType.Stop;
            }

            return value;
        }
        set
        {
            SetValidationProperty(SetAlertStyle, value);
        }
    }

    /// <summary>
    /// Only the first cell's list is consulted; it is returned only when GetFormula1() equals that
    /// cell's Formula1, otherwise null.
    /// </summary>
    string[] IDataValidation.Values
    {
        get
        {
            string[] values = m_range.Cells[0].DataValidation.Values;
            if (values == null)
            {
                return null;
            }
            // A null list has already returned above, so this comparison runs only when the first
            // cell actually has values.
            if (GetFormula1() == m_range.Cells[0].DataValidation.Formula1)
            {
                return values;
            }
            return null;
        }
        set
        {
            SetValidationProperty(SetValues, value);
        }
    }
    /// <summary>
    /// Follows the same rule as Values: the first cell's data range, kept only when GetFormula1()
    /// matches that cell's Formula1.
    /// </summary>
    IXLSRange IDataValidation.DataRange
    {
        get
        {
            IXLSRange dataRange = m_range.Cells[0].DataValidation.DataRange;
            if (dataRange == null)
            {
                return null;
            }
            if (GetFormula1() == m_range.Cells[0].DataValidation.Formula1)
            {
                return dataRange;
            }
            return null;
        }
        set
        {
            // A null range is passed on to every cell as null.
            SetValidationProperty(SetDataRange, value);
        }
    }
    #endregion   //IDataValidation Members
    #region iExcelApplication Members

    /// <summary>
    /// m_range must be an XlsRange here; the as-cast yields null for any other type and reading
    /// Application then throws.
    /// </summary>
    public AppHost GetApplication()
    {
        return (m_range as XlsRange).Application;
    }

    /// <summary>
    /// Parent is the wrapped range itself, not a worksheet.
    /// </summary>
    object IExcelApplication.Parent
    {
        get
        {
            return m_range;
        }
    }
    #endregion

    /// <summary>
    /// Forwards the tokens unchanged through ApplyFormulaTokenList, so each cell's
    /// SetFormulaTokenList receives the array.
    /// </summary>
    public void SetFormulaTokens(Ptg[] value)
    {
        SetValidationProperty(ApplyFormulaTokenList, value);
    }

    /// <summary>
    /// Forwards the tokens unchanged through ApplyFormulaTokens, so each cell's SetFormulaTokens
    /// receives the array.
    /// </summary>
    public void SetFormulaTokenList(Ptg[] value)
    {
        SetValidationProperty(ApplyFormulaTokens, value);
    }

    /// <summary>
    /// Cell validations are collected only when BeginCallsCount is zero before base.BeginUpdate
    /// runs, so an update the caller already opened reuses the list already built.
    /// </summary>
    public override void BeginUpdate()
    {
        if (BeginCallsCount == 0)
        {
            // Each visited cell gets its own BeginUpdate before it is added to the list.
            VisitCells(AddCellValidation);
        }
        base.BeginUpdate();
    }

    /// <summary>
    /// The base count changes first, and the cell updates are closed only when the count is back to
    /// zero afterwards.
    /// </summary>
    public override void EndUpdate()
    {
        base.EndUpdate();

        if (BeginCallsCount == 0)
        {
            // The list length is read once; EndUpdate on a cell is not expected to add entries to
            // this list.
            for (int i = 0, len = m_dataValidations.Count; i < len; i++)
            {
                m_dataValidations[i].EndUpdate();
            }
            // Clearing lets the next outermost BeginUpdate collect the cells afresh.
            m_dataValidations.Clear();
        }
    }

    /// <summary>
    /// Delegate for cells
    /// </summary>
    /// <param name="row">Row</param>
    /// <param name="column">Column</param>
    private delegate void CellVisitor(int row, int column);

    /// <summary>
    /// The range must implement ICombinedRange, otherwise the cast throws InvalidCastException;
    /// every rectangle it returns is visited in order.
    /// </summary>
    private void VisitCells(CellVisitor visitor)
    {
        Rectangle[] datavalidBase = ((ICombinedRange)m_range).GetRectangles();
        foreach (Rectangle rect in datavalidBase)
        {
            VisitRectangle(rect, visitor);
        }
    }

    /// <summary>
    /// Calls the visitor once for each cell of one rectangle, using one-based row and column
    /// numbers built from the rectangle's edges.
    /// </summary>
    private void VisitRectangle(Rectangle rect, CellVisitor visitor)
    {
        // Edges are shifted by one and both ends are inclusive; for example Top 0 with Height 3
        // gives Bottom 3, so rows 1 to 4 are visited.
        int firstRow = rect.Top + 1;
        int lastRow = rect.Bottom + 1;
        int firstColumn = rect.Left + 1;
        int lastColumn = rect.Right + 1;
        // A rectangle wider than it is tall is walked row by row, and any other rectangle column
        // by column; this fixes the order of m_dataValidations.
        if (rect.Height < rect.Width)
        {
            for (int i = firstRow; i <= lastRow; i++)
            {
                for (int l = firstColumn; l <= lastColumn; l++)
                {
                    visitor(i, l);
                }
            }
            return;
        }
        // Also taken when height equals width, for example a single cell with Height 0 and Width
        // 0.
        for (int j = firstColumn; j <= lastColumn; j++)
        {
            for (int n = firstRow; n <= lastRow; n++)
            {
                visitor(n, j);
            }
        }
    }

    /// <summary>
    /// Delegate for properties
    /// </summary>
    /// <param name="dataValidation">IDataValidation</param>
    /// <param name="value">Value</param>
    private delegate void ValidationSetter(IDataValidation dataValidation, object value);

    /// <summary>
    /// Looks the cell up on the worksheet by absolute row and column and opens its update; if the
    /// rectangles name a cell twice, it is opened and later ended twice, so the calls stay paired.
    /// </summary>
    private void AddCellValidation(int row, int column)
    {
        var vd = m_range.Worksheet[row, column].DataValidation;
        vd.BeginUpdate();
        m_dataValidations.Add(vd);
    }

    /// <summary>
    /// Wraps the loop in BeginUpdate and EndUpdate, so without an outer update the cells are
    /// collected, changed and closed in one call; inside an outer update the change waits in the
    /// open cell updates.
    /// </summary>
    private void SetValidationProperty(ValidationSetter setter, object value)
    {
        BeginUpdate();
        // The same boxed value goes to every cell validation, in the order the cells were visited.
        foreach (var dv in m_dataValidations)
        {
            setter(dv, value);
        }
        EndUpdate();

    }
    /// <summary>
    /// The as-cast turns a non-string value into null rather than throwing.
    /// </summary>
    private void SetInputTitle(IDataValidation dataValidation, object value)
    {
        dataValidation.InputTitle = value as string;
    }
    private void SetInputMessage(IDataValidation dataValidation, object value)
    {
        dataValidation.InputMessage = value as string;
    }

    private void SetErrorTitle(IDataValidation dataValidation, object value)
    {
        dataValidation.ErrorTitle = value as string;
    }

    private void SetErrorMessage(IDataValidation dataValidation, object value)
    {
        dataValidation.ErrorMessage = value as string;
    }
    /// <summary>
    /// Unboxing requires a boxed DateTime; any other type throws InvalidCastException.
    /// </summary>
    private void SetDateTime1(IDataValidation dataValidation, object value)
    {
        dataValidation.DateTime1 = (DateTime)value;
    }
    private void SetDateTime2(IDataValidation dataValidation, object value)
    {
        dataValidation.DateTime2 = (DateTime)value;
    }
    /// <summary>
    /// Expects a boxed CellDataType, as supplied by the AllowType setter.
    /// </summary>
    private void SetAllowType(IDataValidation dataValidation, object value)
    {
        dataValidation.AllowType = (CellDataType)value;
    }
    private void SetCompareOperator(IDataValidation dataValidation, object value)
    {
        dataValidation.CompareOperator = (ValidationComparisonOperator)value;
    }
    /// <summary>
    /// The bool setters unbox directly, so a null or non-bool value throws.
    /// </summary>
    private void SetIsListInFormula(IDataValidation dataValidation, object value)
    {
        dataValidation.IsListInFormula = (bool)value;
    }
    private void SetIgnoreBlank(IDataValidation dataValidation, object value)
    {
        dataValidation.IgnoreBlank = (bool)value;
    }
    private void SetIsSuppressDropDownArrow(IDataValidation dataValidation, object value)
    {
        dataValidation.IsSuppressDropDownArrow = (bool)value;
    }
    private void SetShowInput(IDataValidation dataValidation, object value)
    {
        dataValidation.ShowInput = (bool)value;
    }
    private void SetShowError(IDataValidation dataValidation, object value)
    {
        dataValidation.ShowError = (bool)value;
    }
    /// <summary>
    /// Both position setters require a boxed int.
    /// </summary>
    private void SetPromptBoxHPosition(IDataValidation dataValidation, object value)
    {
        dataValidation.PromptBoxHPosition = (int)value;
    }
    private void SetPromptBoxVPosition(IDataValidation dataValidation, object value)
    {
        dataValidation.PromptBoxVPosition = (int)value;
    }

    private void SetIsInputVisible(IDataValidation dataValidation, object value)
    {
        dataValidation.IsInputVisible = (bool)value;
    }

    private void SetIsInputPositionFixed(IDataValidation dataValidation, object value)
    {
        dataValidation.IsInputPositionFixed = (bool)value;
    }
    private void SetAlertStyle(IDataValidation dataValidation, object value)
    {
        dataValidation.AlertStyle = (AlertStyleType)value;
    }
    /// <summary>
    /// Direct cast: null passes through, while an object that is not a string[] throws.
    /// </summary>
    private void SetValues(IDataValidation dataValidation, object value)
    {
        dataValidation.Values = (string[])value;
    }
    /// <summary>
    /// The as-cast gives null for anything that is not an IXLSRange.
    /// </summary>
    private void SetDataRange(IDataValidation dataValidation, object value)
    {
        dataValidation.DataRange = value as IXLSRange;
    }
    /// <summary>
    /// Each cell validation must implement IFormulaHolder, or the cast throws; a non-token value
    /// arrives as null.
    /// </summary>
    private void ApplyFormulaTokenList(IDataValidation dataValidation, object value)
    {
        ((IFormulaHolder)dataValidation).SetFormulaTokenList(value as Ptg[]);
    }
    /// <summary>
    /// Same cast rule as ApplyFormulaTokenList, but calls SetFormulaTokens on the cell.
    /// </summary>
    private void ApplyFormulaTokens(IDataValidation dataValidation, object value)
    {
        ((IFormulaHolder)dataValidation).SetFormulaTokens(value as Ptg[]);
    }

}
