/*
 * Presents a multi-cell range as a single data validation. Each getter reads every cell's
 * validation and returns the value they share, or a fixed fallback when the cells disagree. Each
 * setter pushes one value to every cell through ApplyToValidations. Writes are bracketed by
 * BeginUpdate and EndUpdate. The outermost BeginUpdate walks each rectangle of the combined range,
 * opens each cell's validation and collects it in _dataValidations. The matching outermost
 * EndUpdate closes each one and clears the list. Formula setters first parse the text into Ptg
 * tokens relative to the range's top-left cell, then hand the same token array to every cell.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Parser.Biff_Records.Formula;

internal partial class RangeValidation : CommonWrapper, IFormulaHolder
{
    /// <summary>
    /// Writes one value into one cell's validation. The object argument lets ApplyToValidations
    /// serve every property type. Each anonymous method casts it back, so the cast must match the
    /// type the setter boxes.
    /// </summary>
    private delegate void ValueSetter(IDataValidation sheet, object oobj);
    /// <summary>
    /// Receives a row and column that ForEachCellInRectangle has already shifted by one from
    /// rectangle coordinates. AddCellValidation passes them straight to the worksheet indexer.
    /// </summary>
    private delegate void CellAction(int irow, int icol);

    /// <summary>
    /// The combined range this wrapper stands for. Getters read its cells, ForEachCell enumerates
    /// its rectangles, and Parent returns it.
    /// </summary>
    private IXLSRange _range;
    /// <summary>
    /// Cell validations opened by BeginUpdate and kept open until the outermost EndUpdate closes
    /// and clears them.
    /// </summary>
    private List<IDataValidation> _dataValidations = new List<IDataValidation>();

    /// <summary>
    /// Stores the range only. No cell validation is opened until the first BeginUpdate, whether
    /// called directly or through a setter.
    /// </summary>
    public RangeValidation(IXLSRange range)
    {
        _range = range;
    }

    #region IDataValidation Members

    string IDataValidation.InputTitle
    {
        get
        {
            // Cell 0 is the reference value. The loop then compares every cell, cell 0 included,
            // and the first mismatch returns null to mean the title is not shared across the
            // range.
            string value = _range.Cells[0].DataValidation.InputTitle;

            foreach (IXLSRange range in _range.Cells)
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
            // Every setter follows this pattern: the value is boxed into obj and the anonymous
            // method writes it into each collected cell validation.
            this.ApplyToValidations(
                delegate(IDataValidation validation, object obj)
                {
                    validation.InputTitle = obj as string;
                }, value);
        }
    }

    string IDataValidation.InputMessage
    {
        get
        {

            // Same shared-or-null rule as InputTitle. String != is an ordinal comparison, so texts
            // differing only in case count as different.
            string value = _range.Cells[0].DataValidation.InputMessage;

            foreach (IXLSRange range in _range.Cells)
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
            this.ApplyToValidations(
                delegate(IDataValidation validation, object obj)
                {
                    validation.InputMessage = obj as string;
                }, value);
        }
    }

    string IDataValidation.ErrorTitle
    {
        get
        {
            // Null here means the error titles differ between cells; a range whose cells all hold
            // null also returns null.
            string value = _range.Cells[0].DataValidation.ErrorTitle;

            foreach (IXLSRange range in _range.Cells)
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
            this.ApplyToValidations(
                delegate(IDataValidation validation, object obj)
                {
                    validation.ErrorTitle = obj as string;
                }, value);
        }
    }

    string IDataValidation.ErrorMessage
    {
        get
        {
            // Same shared-or-null rule; the setter's obj as string passes null through unchanged.
            string value = _range.Cells[0].DataValidation.ErrorMessage;

            foreach (IXLSRange range in _range.Cells)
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
            this.ApplyToValidations(
                delegate(IDataValidation validation, object obj)
                {
                    validation.ErrorMessage = obj as string;
                }, value);
        }
    }

    string IDataValidation.Formula1
    {
        get
        {
            // Unlike the other getters, this walks the range through the indexer, from Row to
            // LastRow and Column to LastColumn, taking the top-left cell as the reference. The
            // first cell whose Formula1 differs ends the scan with null.
            string sValue = _range[_range.Row, _range.Column].DataValidation.Formula1;

            for (int r = _range.Row; r <= _range.LastRow; ++r)
            {
                for (int c = _range.Column; c <= _range.LastColumn; ++c)
                {
                    if (_range[r, c].DataValidation.Formula1 != sValue)
                        return null;
                }
            }

            return sValue;
        }
        set
        {
            var workbook = (XlsWorkbook)_range.Worksheet.Workbook;
            FormulaUtil util = workbook.FormulaUtil;

            // Only non-empty text starting with '=' goes through UtilityMethods.cmh. Null, empty
            // and other text reach the parser unchanged.
            if (value != null)
            {
                if (value.Length > 0)
                {
                    if (value[0] == '=')
                    {
                        value = UtilityMethods.cmh(value);
                    }
                }
            }

            // The text is parsed at position 0,0, and the tokens are then passed to
            // FormulaUtil.ckc with the range's top-left Row and Column. Value is passed by ref, so
            // cgi may also replace the text.
            Ptg[] formula = XlsValidation.cgi(ref value, null, (XlsWorksheet)_range.Worksheet, 0, 0);
            formula = util.ckc(formula, _range.Row, _range.Column, workbook);
            // Every collected cell validation receives the same token array through
            // SetPendingFormulaTokens, inside one BeginUpdate and EndUpdate bracket.
            this.ApplyToValidations(
                delegate(IDataValidation validation, object obj)
                {
                    ((IFormulaHolder)validation).SetPendingFormulaTokens(obj as Ptg[]);
                }, formula);
        }
    }

    /// <summary>
    /// Gets or sets stored date-time value.
    /// </summary>
    DateTime IDataValidation.DateTime1
    {
        get
        {
            // Mixed dates are reported as DateTime.MinValue, which looks the same as a range whose
            // cells all hold MinValue.
            DateTime value = _range.Cells[0].DataValidation.DateTime1; ;

            foreach (IXLSRange range in _range.Cells)
            {
                if (range.DataValidation.DateTime1 != value)
                {
                    return DateTime.MinValue;
                }
            }

            return value;
        }
        set
        {
            this.ApplyToValidations(
                delegate(IDataValidation validation, object obj)
                {
                    // The unboxing cast needs obj to be a boxed DateTime, which the setter's value
                    // always is.
                    validation.DateTime1 = (DateTime)obj;
                }, value);
        }
    }

    string IDataValidation.Formula2
    {
        get
        {
            // Unlike Formula1, this getter compares through Cells, with cell 0 as the reference.
            string sValue = _range.Cells[0].DataValidation.Formula2;

            foreach (IXLSRange range in _range.Cells)
            {
                if (range.DataValidation.Formula2 != sValue)
                {
                    return null;
                }
            }

            return sValue;
        }
        set
        {
            var workbook = (XlsWorkbook)_range.Worksheet.Workbook;
            FormulaUtil util = workbook.FormulaUtil;

            if (value != null)
            {
                if (value.Length > 0)
                {
                    if (value[0] == '=')
                    {
                        value = UtilityMethods.cmh(value);
                    }
                }
            }

            // Parsed and positioned exactly as in the Formula1 setter: at 0,0, then handed to ckc
            // with the top-left Row and Column.
            Ptg[] formula = XlsValidation.cgi(ref value, null, (XlsWorksheet)_range.Worksheet, 0, 0);
            formula = util.ckc(formula, _range.Row, _range.Column, workbook);

            // Unlike Formula1, the tokens reach each cell through SetFormulaTokens.
            this.ApplyToValidations(
                delegate(IDataValidation validation, object obj)
                {
                    ((IFormulaHolder)validation).SetFormulaTokens(obj as Ptg[]);
                }, formula);
        }
    }

    /// <summary>
    /// Gets or sets stored date-time value.
    /// </summary>
    DateTime IDataValidation.DateTime2
    {
        get
        {
            // Mixed values fall back to DateTime.MinValue, as in DateTime1.
            DateTime value = _range.Cells[0].DataValidation.DateTime2;

            foreach (IXLSRange range in _range.Cells)
            {
                if (range.DataValidation.DateTime2 != value)
                {
                    return DateTime.MinValue;
                }
            }

            return value;
        }
        set
        {
            this.ApplyToValidations(
                delegate(IDataValidation validation, object obj)
                {
                    validation.DateTime2 = (DateTime)obj;
                }, value);
        }
    }

    /// <summary>
    /// Gets or sets type of cell allowable values.
    /// </summary>
    CellDataType IDataValidation.AllowType
    {
        get
        {
            // Cells with different types read as CellDataType.Any, so an Any result does not prove
            // every cell allows any value.
            CellDataType value = _range.Cells[0].DataValidation.AllowType;

            foreach (IXLSRange range in _range.Cells)
            {
                if (range.DataValidation.AllowType != value)
                {
                    return CellDataType.Any;
                }
            }

            return value;
        }
        set
        {
            this.ApplyToValidations(
                delegate(IDataValidation validation, object obj)
                {
                    validation.AllowType = (CellDataType)obj;
                }, value);
        }
    }

    /// <summary>
    /// Gets or sets comparision operator for validation. Ignored if validation type is ListCellType.
    /// </summary>
    ValidationComparisonOperator IDataValidation.CompareOperator
    {
        get
        {
            // Mixed operators read as Between, so a Between result does not prove every cell uses
            // Between.
            ValidationComparisonOperator value = _range.Cells[0].DataValidation.CompareOperator;

            foreach (IXLSRange range in _range.Cells)
            {
                if (range.DataValidation.CompareOperator != value)
                {
                    return ValidationComparisonOperator.Between;
                }
            }

            return value;
        }
        set
        {
            this.ApplyToValidations(
                delegate(IDataValidation validation, object obj)
                {
                    validation.CompareOperator = (ValidationComparisonOperator)obj;
                }, value);
        }
    }

    /// <summary>
    /// Gets or sets predefined allowed values for cell.
    /// </summary>
    string[] IDataValidation.Values
    {
        get
        {

            // Cell 0's list is returned only when its Formula1 equals the range-wide Formula1
            // getter. That getter gives null on any mismatch, so a uniform Formula1 yields cell
            // 0's values and a mixed one yields null. The exception is when cell 0's own Formula1
            // is also null; then cell 0's values are returned.
            if (_range.Cells[0].DataValidation.Formula1 == ((IDataValidation)this).Formula1)
            {
                return _range.Cells[0].DataValidation.Values;
            }
            return null;
        }
        set
        {
            this.ApplyToValidations(
                delegate(IDataValidation validation, object obj)
                {
                    // The same array object is passed to every cell's Values setter.
                    validation.Values = (string[])obj;

                }, value);
        }
    }

    IXLSRange IDataValidation.DataRange
    {
        get
        {
            // Same rule as Values: cell 0's DataRange is returned only when its Formula1 matches
            // the range-wide Formula1.
            if (_range.Cells[0].DataValidation.Formula1 == ((IDataValidation)this).Formula1)
            {
                return _range.Cells[0].DataValidation.DataRange;
            }
            return null;
        }
        set
        {
            this.ApplyToValidations(
                delegate(IDataValidation validation, object obj)
                {
                    validation.DataRange = obj as IXLSRange;

                }, value);
        }
    }

    /// <summary>
    /// Gets or sets value indicating that formula contains list of values.
    /// </summary>
    bool IDataValidation.IsListInFormula
    {
        get
        {
            // Mixed flags read as false, which cannot be told apart from every cell holding false.
            // The boolean properties below follow the same rule.
            bool value = _range.Cells[0].DataValidation.IsListInFormula;

            foreach (IXLSRange range in _range.Cells)
            {
                if (range.DataValidation.IsListInFormula != value)
                {
                    return false;
                }
            }

            return value;
        }
        set
        {
            this.ApplyToValidations(
                delegate(IDataValidation validation, object obj)
                {
                    validation.IsListInFormula = (bool)obj;
                }, value);
        }
    }

    /// <summary>
    /// Gets or sets value indicating that validation engine should ignore blank cells.
    /// </summary>
    bool IDataValidation.IgnoreBlank
    {
        get
        {
            // False here means either every cell has IgnoreBlank off or the cells disagree.
            bool value = _range.Cells[0].DataValidation.IgnoreBlank;

            foreach (IXLSRange range in _range.Cells)
            {
                if (range.DataValidation.IgnoreBlank != value)
                {
                    return false;
                }
            }

            return value;
        }
        set
        {
            this.ApplyToValidations(
                delegate(IDataValidation validation, object obj)
                {
                    validation.IgnoreBlank = (bool)obj;
                }, value);
        }
    }

    /// <summary>
    /// Gets or sets value indicating that drop down arrow should be shown.
    /// </summary>
    bool IDataValidation.IsSuppressDropDownArrow
    {
        get
        {
            bool value = _range.Cells[0].DataValidation.IsSuppressDropDownArrow;

            foreach (IXLSRange range in _range.Cells)
            {
                if (range.DataValidation.IsSuppressDropDownArrow != value)
                {
                    return false;
                }
            }

            return value;
        }
        set
        {
            this.ApplyToValidations(
                delegate(IDataValidation validation, object obj)
                {
                    validation.IsSuppressDropDownArrow = (bool)obj;
                }, value);
        }
    }

    /// <summary>
    /// Gets or sets value indicating that input window should be shown.
    /// </summary>
    bool IDataValidation.ShowInput
    {
        get
        {
            // Returns true only when every cell shows input.
            bool value = _range.Cells[0].DataValidation.ShowInput;

            foreach (IXLSRange range in _range.Cells)
            {
                if (range.DataValidation.ShowInput != value)
                {
                    return false;
                }
            }

            return value;
        }
        set
        {
            this.ApplyToValidations(
                delegate(IDataValidation validation, object obj)
                {
                    validation.ShowInput = (bool)obj;
                }, value);
        }
    }

    /// <summary>
    /// Gets or sets value indicating that error message should be shown.
    /// </summary>
    bool IDataValidation.ShowError
    {
        get
        {
            // Returns true only when every cell shows the error message.
            bool value = _range.Cells[0].DataValidation.ShowError;

            foreach (IXLSRange range in _range.Cells)
            {
                if (range.DataValidation.ShowError != value)
                {
                    return false;
                }
            }

            return value;
        }
        set
        {
            this.ApplyToValidations(
                delegate(IDataValidation validation, object obj)
                {
                    validation.ShowError = (bool)obj;
                }, value);
        }
    }

    /// <summary>
    /// Gets or sets left prompt position.
    /// </summary>
    int IDataValidation.PromptBoxHPosition
    {
        get
        {
            // Int32.MinValue marks mixed horizontal prompt positions; a uniform position is
            // returned as is.
            int value = _range.Cells[0].DataValidation.PromptBoxHPosition;

            foreach (IXLSRange range in _range.Cells)
            {
                if (range.DataValidation.PromptBoxHPosition != value)
                {
                    return Int32.MinValue;
                }
            }

            return value;
        }
        set
        {
            this.ApplyToValidations(
                delegate(IDataValidation validation, object obj)
                {
                    validation.PromptBoxHPosition = (int)obj;
                }, value);
        }
    }

    /// <summary>
    /// Gets or sets top prompt position.
    /// </summary>
    int IDataValidation.PromptBoxVPosition
    {
        get
        {
            // Int32.MinValue marks mixed vertical prompt positions.
            int value = _range.Cells[0].DataValidation.PromptBoxVPosition;

            foreach (IXLSRange range in _range.Cells)
            {
                if (range.DataValidation.PromptBoxVPosition != value)
                {
                    return Int32.MinValue;
                }
            }

            return value;
        }
        set
        {
            this.ApplyToValidations(
                delegate(IDataValidation validation, object obj)
                {
                    validation.PromptBoxVPosition = (int)obj;
                }, value);
        }
    }

    /// <summary>
    /// Gets or sets value indicating that input window is visible if the range is active.
    /// </summary>
    bool IDataValidation.IsInputVisible
    {
        get
        {
            bool value = _range.Cells[0].DataValidation.IsInputVisible;

            foreach (IXLSRange range in _range.Cells)
            {
                if (range.DataValidation.IsInputVisible != value)
                {
                    return false;
                }
            }

            return value;
        }
        set
        {
            this.ApplyToValidations(
                delegate(IDataValidation validation, object obj)
                {
                    validation.IsInputVisible = (bool)obj;
                }, value);
        }
    }

    /// <summary>
    /// Gets or sets value indicating that input window position is fixed.
    /// </summary>
    bool IDataValidation.IsInputPositionFixed
    {
        get
        {
            // Returns true only when every cell has a fixed input position.
            bool value = _range.Cells[0].DataValidation.IsInputPositionFixed;

            foreach (IXLSRange range in _range.Cells)
            {
                if (range.DataValidation.IsInputPositionFixed != value)
                {
                    return false;
                }
            }

            return value;
        }
        set
        {
            this.ApplyToValidations(
                delegate(IDataValidation validation, object obj)
                {
                    validation.IsInputPositionFixed = (bool)obj;
                }, value);
        }
    }

    /// <summary>
    /// Gets or sets value indicating alert style to use.
    /// </summary>
    AlertStyleType IDataValidation.AlertStyle
    {
        get
        {
            // Mixed styles read as AlertStyleType.Stop, so Stop does not prove every cell uses it.
            AlertStyleType value = _range.Cells[0].DataValidation.AlertStyle;

            foreach (IXLSRange range in _range.Cells)
            {
                if (range.DataValidation.AlertStyle != value)
                {
                    return AlertStyleType.Stop;
                }
            }

            return value;
        }
        set
        {
            this.ApplyToValidations(
                delegate(IDataValidation validation, object obj)
                {
                    validation.AlertStyle = (AlertStyleType)obj;
                }, value);
        }
    }

    #endregion

    #region IExcelApplication Members

    public ApplicationImplementation GetApplication()
    {
        // The application is taken from the wrapped range. The as-cast yields a usable object only
        // when that range is an XlsRange.
        return (_range as XlsRange).Application;
    }

    object IExcelApplication.Parent
    {
        // The wrapped range itself is the parent, not a worksheet.
        get { return _range; }
    }

    #endregion

    #region IFormulaHolder Members

    public void SetFormulaTokens(Ptg[] value)
    {

        // Forwards to each cell's SetPendingFormulaTokens, the same call the Formula1 setter
        // makes.
        this.ApplyToValidations(
            delegate(IDataValidation validation, object obj)
            {
                ((IFormulaHolder)validation).SetPendingFormulaTokens(obj as Ptg[]);
            }, value);
    }

    public void SetPendingFormulaTokens(Ptg[] value)
    {
        // Forwards to each cell's SetFormulaTokens, the same call the Formula2 setter makes.
        this.ApplyToValidations(
            delegate(IDataValidation validation, object obj)
            {
                ((IFormulaHolder)validation).SetFormulaTokens(obj as Ptg[]);
            }, value);
    }

    #endregion

    public override void BeginUpdate()
    {
        // The check runs before base.BeginUpdate, so it sees the nesting depth as it was on entry.
        // Only the outermost call collects and opens the cell validations; nested calls reuse the
        // list already built.
        if (BeginCallsCount == 0)
        {
            this.ForEachCell(new CellAction(AddCellValidation));
        }
        base.BeginUpdate();
    }

    public override void EndUpdate()
    {
        // Base runs first, so the check sees the depth after this call. Only when it reaches zero
        // are the collected validations closed, in collection order.
        base.EndUpdate();
        if (BeginCallsCount == 0)
        {
            for (int nIndex = 0; nIndex < _dataValidations.Count; ++nIndex)
            {
                _dataValidations[nIndex].EndUpdate();
            }
            // Cleared so the next outermost BeginUpdate collects the cells afresh.
            _dataValidations.Clear();
        }
    }

    private void ForEachCell(CellAction oDelegate)
    {
        // A combined range can cover several rectangles. Each is walked in turn, so collected
        // cells follow rectangle order.
        Rectangle[] arrRects = ((ICombinedRange)_range).GetRectangles();

        foreach (Rectangle rect in arrRects)
        {
            this.ForEachCellInRectangle(rect, oDelegate);
        }
    }

    private void ForEachCellInRectangle(Rectangle rectUnion, CellAction delegat)
    {
        // Rectangle coordinates are shifted by one to get row and column numbers, and Bottom and
        // Right are inclusive. For Rectangle(X=1, Y=0, Width=2, Height=0) this gives row 1 and
        // columns 2 to 4, three cells.
        int nTop = rectUnion.Top + 1, nBottom = rectUnion.Bottom + 1,
            nLeft = rectUnion.Left + 1, nRight = rectUnion.Right + 1;

        // A rectangle wider than tall is walked row by row, otherwise column by column. The same
        // cells are visited either way; only their order in _dataValidations changes.
        if (rectUnion.Height < rectUnion.Width)
        {
            for (int irow = nTop; irow <= nBottom; ++irow)
            {
                for (int icol = nLeft; icol <= nRight; ++icol)
                {
                    delegat(irow, icol);
                }
            }
        }
        else
        {
            for (int icol = nLeft; icol <= nRight; icol++)
            {
                for (int irow = nTop; irow <= nBottom; ++irow)
                {
                    delegat(irow, icol);
                }
            }
        }
    }

    private void AddCellValidation(int irow, int icol)
    {
        // Reads the cell through the worksheet rather than through _range, using the absolute row
        // and column.
        IDataValidation validation = _range.Worksheet[irow, icol].DataValidation;
        // Opened here and closed only in EndUpdate, so each cell's changes are applied together
        // when the outermost update ends.
        validation.BeginUpdate();
        // Nothing removes repeats, so a cell covered by two rectangles is opened and added twice.
        _dataValidations.Add(validation);
    }

    //по этой схеме легко модифицируются все свойства объектов и сами объекты
    private void ApplyToValidations(ValueSetter mthd, object obj)
    {
        // The local copy is only an alias; mthd and mth refer to the same delegate.
        ValueSetter mth = mthd;

        // Inside an outer BeginUpdate, this nested pair only moves the depth: the list is already
        // filled and the cells stay open until the outer EndUpdate. Otherwise this one call opens,
        // collects, applies and closes.
        BeginUpdate();

        for (int nIndex = 0; nIndex < _dataValidations.Count; ++nIndex)
        {
            IDataValidation Sheet = _dataValidations[nIndex];
            // The setter runs on each collected cell validation in the order ForEachCell added
            // them.
            mth(Sheet, obj);
        }

        EndUpdate();
    }
}
