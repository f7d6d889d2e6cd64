// Classes held by no folder: the data validation of a range as the range's DataValidation gives it, written from its
// callers (XlsRange, the object factories, DataValidationRange, the public DataValidationCollection). For one cell the
// wrapper stands over the sheet's XlsValidation that covers the cell (made, with the cell's area, at the first change
// when none does); for several cells it passes everything to DataValidationRange, which sets each cell's validation.
// IFormulaHolder is the interface the range validation sets the formula tokens through.
using System;
using System.Globalization;
using MellaRio.Core;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;
using Ptg = MellaRio.Core.Parser.Biff_Records.Formula.Ptg;

internal interface IFormulaHolder
{
    void SetFormula1Tokens(Ptg[] tokens);

    void SetFormula2Tokens(Ptg[] tokens);
}

namespace MellaRio.Core.Spreadsheet
{
    public class XlsValidationWrapper : CommonWrapper, IDataValidation, IFormulaHolder
    {
        private readonly XlsRange m_range;

        private XlsValidation m_validation;

        private readonly IDataValidation m_rangeValidation;

        internal XlsValidationWrapper(XlsRange range, XlsValidation validation)
        {
            if (range == null)
            {
                throw new ArgumentNullException("range");
            }
            m_range = range;
            m_validation = validation;
        }

        internal XlsValidationWrapper(XlsRange range, DataValidationRange rangeValidation)
        {
            if (range == null)
            {
                throw new ArgumentNullException("range");
            }
            m_range = range;
            m_rangeValidation = rangeValidation;
        }

        // The validation of the one cell; null while it has none.
        internal XlsValidation Wrapped
        {
            get { return m_validation; }
        }

        private XlsWorksheet Sheet
        {
            get { return (XlsWorksheet)m_range.Worksheet; }
        }

        private FormulaUtil Formulas
        {
            get { return Sheet.ParentWorkbook.FormulaUtil; }
        }

        // The cell's validation, made in the sheet's first validation group (or a new one) when the cell has none.
        private XlsValidation Validation
        {
            get
            {
                if (m_validation == null)
                {
                    XlsDataValidationTable table = Sheet.DVTable;
                    XlsDataValidationCollection group = table.Count > 0
                        ? table[0]
                        : table.Add((ValueFlagsRecord)RecordFactory.CreateRecord(TBIFFRecord.DVal));
                    XlsValidation validation = new XlsValidation(group);
                    validation.cpo(new TAddr(m_range.Row - 1, m_range.Column - 1, m_range.Row - 1, m_range.Column - 1));
                    group.Add(validation);
                    m_validation = validation;
                }
                return m_validation;
            }
        }

        private XlsDataValidationCollection Group
        {
            get { return (XlsDataValidationCollection)Validation.Parent; }
        }

        public AlertStyleType AlertStyle
        {
            get { return m_rangeValidation != null ? m_rangeValidation.AlertStyle : m_validation != null ? m_validation.AlertStyle : AlertStyleType.Stop; }
            set { if (m_rangeValidation != null) m_rangeValidation.AlertStyle = value; else Validation.AlertStyle = value; }
        }

        public CellDataType AllowType
        {
            get { return m_rangeValidation != null ? m_rangeValidation.AllowType : m_validation != null ? m_validation.AllowType : CellDataType.Any; }
            set { if (m_rangeValidation != null) m_rangeValidation.AllowType = value; else Validation.AllowType = value; }
        }

        public ValidationComparisonOperator CompareOperator
        {
            get { return m_rangeValidation != null ? m_rangeValidation.CompareOperator : m_validation != null ? m_validation.CompareOperator : ValidationComparisonOperator.Between; }
            set { if (m_rangeValidation != null) m_rangeValidation.CompareOperator = value; else Validation.CompareOperator = value; }
        }

        public string ErrorMessage
        {
            get { return m_rangeValidation != null ? m_rangeValidation.ErrorMessage : m_validation?.ErrorMessage; }
            set { if (m_rangeValidation != null) m_rangeValidation.ErrorMessage = value; else Validation.ErrorMessage = value; }
        }

        public string ErrorTitle
        {
            get { return m_rangeValidation != null ? m_rangeValidation.ErrorTitle : m_validation?.ErrorTitle; }
            set { if (m_rangeValidation != null) m_rangeValidation.ErrorTitle = value; else Validation.ErrorTitle = value; }
        }

        public string InputMessage
        {
            get { return m_rangeValidation != null ? m_rangeValidation.InputMessage : m_validation?.InputMessage; }
            set { if (m_rangeValidation != null) m_rangeValidation.InputMessage = value; else Validation.InputMessage = value; }
        }

        public string InputTitle
        {
            get { return m_rangeValidation != null ? m_rangeValidation.InputTitle : m_validation?.InputTitle; }
            set { if (m_rangeValidation != null) m_rangeValidation.InputTitle = value; else Validation.InputTitle = value; }
        }

        public bool IgnoreBlank
        {
            get { return m_rangeValidation != null ? m_rangeValidation.IgnoreBlank : m_validation != null && m_validation.IgnoreBlank; }
            set { if (m_rangeValidation != null) m_rangeValidation.IgnoreBlank = value; else Validation.IgnoreBlank = value; }
        }

        public bool IsSuppressDropDownArrow
        {
            get { return m_rangeValidation != null ? m_rangeValidation.IsSuppressDropDownArrow : m_validation != null && m_validation.IsSuppressDropDownArrow; }
            set { if (m_rangeValidation != null) m_rangeValidation.IsSuppressDropDownArrow = value; else Validation.IsSuppressDropDownArrow = value; }
        }

        public bool ShowError
        {
            get { return m_rangeValidation != null ? m_rangeValidation.ShowError : m_validation != null && m_validation.ShowError; }
            set { if (m_rangeValidation != null) m_rangeValidation.ShowError = value; else Validation.ShowError = value; }
        }

        public bool ShowInput
        {
            get { return m_rangeValidation != null ? m_rangeValidation.ShowInput : m_validation != null && m_validation.ShowInput; }
            set { if (m_rangeValidation != null) m_rangeValidation.ShowInput = value; else Validation.ShowInput = value; }
        }

        // The prompt box settings belong to the validation group (the DVAL record).
        public bool IsInputVisible
        {
            get { return m_rangeValidation != null ? m_rangeValidation.IsInputVisible : m_validation != null && Group.IsPromptBoxVisible; }
            set { if (m_rangeValidation != null) m_rangeValidation.IsInputVisible = value; else Group.IsPromptBoxVisible = value; }
        }

        public bool IsInputPositionFixed
        {
            get { return m_rangeValidation != null ? m_rangeValidation.IsInputPositionFixed : m_validation != null && Group.IsPromptBoxPositionFixed; }
            set { if (m_rangeValidation != null) m_rangeValidation.IsInputPositionFixed = value; else Group.IsPromptBoxPositionFixed = value; }
        }

        public int PromptBoxHPosition
        {
            get { return m_rangeValidation != null ? m_rangeValidation.PromptBoxHPosition : m_validation != null ? Group.PromptBoxHPosition : 0; }
            set { if (m_rangeValidation != null) m_rangeValidation.PromptBoxHPosition = value; else Group.PromptBoxHPosition = value; }
        }

        public int PromptBoxVPosition
        {
            get { return m_rangeValidation != null ? m_rangeValidation.PromptBoxVPosition : m_validation != null ? Group.PromptBoxVPosition : 0; }
            set { if (m_rangeValidation != null) m_rangeValidation.PromptBoxVPosition = value; else Group.PromptBoxVPosition = value; }
        }

        public string Formula1
        {
            get { return m_rangeValidation != null ? m_rangeValidation.Formula1 : GetFormula(true); }
            set { if (m_rangeValidation != null) m_rangeValidation.Formula1 = value; else SetFormula(value, true); }
        }

        public string Formula2
        {
            get { return m_rangeValidation != null ? m_rangeValidation.Formula2 : GetFormula(false); }
            set { if (m_rangeValidation != null) m_rangeValidation.Formula2 = value; else SetFormula(value, false); }
        }

        // A date limit is kept as the formula of its serial number.
        public DateTime DateTime1
        {
            get { return m_rangeValidation != null ? m_rangeValidation.DateTime1 : ToDate(GetFormula(true)); }
            set { if (m_rangeValidation != null) m_rangeValidation.DateTime1 = value; else SetFormula(value.ToOADate().ToString(CultureInfo.InvariantCulture), true); }
        }

        public DateTime DateTime2
        {
            get { return m_rangeValidation != null ? m_rangeValidation.DateTime2 : ToDate(GetFormula(false)); }
            set { if (m_rangeValidation != null) m_rangeValidation.DateTime2 = value; else SetFormula(value.ToOADate().ToString(CultureInfo.InvariantCulture), false); }
        }

        // A list validation whose items come from a formula (a cell reference) rather than from a text list.
        public bool IsListInFormula
        {
            get
            {
                if (m_rangeValidation != null)
                {
                    return m_rangeValidation.IsListInFormula;
                }
                string formula = GetFormula(true);
                return m_validation != null && m_validation.AllowType == CellDataType.User && formula != null && !formula.StartsWith("\"", StringComparison.Ordinal);
            }
            set
            {
                if (m_rangeValidation != null)
                {
                    m_rangeValidation.IsListInFormula = value;
                    return;
                }
                Validation.AllowType = CellDataType.User;
            }
        }

        // The items of a list validation, kept as the text list formula "a,b,c".
        public string[] Values
        {
            get
            {
                if (m_rangeValidation != null)
                {
                    return m_rangeValidation.Values;
                }
                string formula = GetFormula(true);
                if (m_validation == null || m_validation.AllowType != CellDataType.User || formula == null || !formula.StartsWith("\"", StringComparison.Ordinal))
                {
                    return null;
                }
                return formula.Trim('"').Split(new char[] { ',', '\0' });
            }
            set
            {
                if (m_rangeValidation != null)
                {
                    m_rangeValidation.Values = value;
                    return;
                }
                Validation.AllowType = CellDataType.User;
                SetFormula("\"" + string.Join(",", value) + "\"", true);
            }
        }

        // The range a list validation takes its items from.
        public IXLSRange DataRange
        {
            get
            {
                if (m_rangeValidation != null)
                {
                    return m_rangeValidation.DataRange;
                }
                return IsListInFormula ? m_range.Worksheet[GetFormula(true)] : null;
            }
            set
            {
                if (m_rangeValidation != null)
                {
                    m_rangeValidation.DataRange = value;
                    return;
                }
                Validation.AllowType = CellDataType.User;
                SetFormula(value.RangeGlobalAddress, true);
            }
        }

        void IFormulaHolder.SetFormula1Tokens(Ptg[] tokens)
        {
            if (m_rangeValidation != null)
            {
                ((IFormulaHolder)m_rangeValidation).SetFormula1Tokens(tokens);
                return;
            }
            Validation.DVRecord.Formula1 = tokens;
        }

        void IFormulaHolder.SetFormula2Tokens(Ptg[] tokens)
        {
            if (m_rangeValidation != null)
            {
                ((IFormulaHolder)m_rangeValidation).SetFormula2Tokens(tokens);
                return;
            }
            Validation.DVRecord.Formula2 = tokens;
        }

        public override void BeginUpdate()
        {
            m_rangeValidation?.BeginUpdate();
            base.BeginUpdate();
        }

        public override void EndUpdate()
        {
            m_rangeValidation?.EndUpdate();
            base.EndUpdate();
        }

        private string GetFormula(bool isFirst)
        {
            return m_validation != null ? m_validation.GetFirstSecondFormula(Formulas, isFirst) : null;
        }

        private void SetFormula(string value, bool isFirst)
        {
            Ptg[] tokens = value != null ? XlsValidation.cpo(ref value, null, Sheet, m_range.Row, m_range.Column) : null;
            if (isFirst)
            {
                Validation.DVRecord.Formula1 = tokens;
            }
            else
            {
                Validation.DVRecord.Formula2 = tokens;
            }
        }

        private static DateTime ToDate(string formula)
        {
            double serial;
            if (formula != null && double.TryParse(formula, NumberStyles.Float, CultureInfo.InvariantCulture, out serial))
            {
                return DateTime.FromOADate(serial);
            }
            return DateTime.MinValue;
        }
    }
}

namespace MellaRio
{
    // The data validation of a range in the public object model.
    public class Validation : MellaRio.Core.Spreadsheet.XlsValidationWrapper
    {
        internal Validation(MellaRio.Core.Spreadsheet.XlsRange range, MellaRio.Core.Spreadsheet.XlsValidation validation)
            : base(range, validation)
        {
        }

        internal Validation(MellaRio.Core.Spreadsheet.XlsRange range, DataValidationRange rangeValidation)
            : base(range, rangeValidation)
        {
        }
    }
}
