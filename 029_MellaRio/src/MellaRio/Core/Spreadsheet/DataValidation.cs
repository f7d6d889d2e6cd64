// Classes held by no folder: a sheet's data validations, written from their callers (the range's DataValidation, the
// spreadsheet XML reader and writer, the object factories, the public DataValidationCollection). A validation
// (XlsValidation) is one DV record (DataValidationRecord: type, operator, messages, two formulas, the cell areas);
// a group (XlsDataValidationCollection) is the DVAL record (prompt box state and position) with the validations
// that follow it; the table (XlsDataValidationTable) holds the groups of one sheet.
using System;
using System.Collections.Generic;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;
using Ptg = MellaRio.Core.Parser.Biff_Records.Formula.Ptg;

namespace MellaRio.Core.Spreadsheet
{
    public class XlsValidation : XlsObject
    {
        private DataValidationRecord m_record;

        public XlsValidation(XlsDataValidationCollection parent)
            : this(parent, (DataValidationRecord)RecordFactory.CreateRecord(TBIFFRecord.DV))
        {
        }

        internal XlsValidation(XlsDataValidationCollection parent, DataValidationRecord record)
            : base(parent != null ? parent.AppImplementation : null, parent)
        {
            if (record == null)
            {
                throw new ArgumentNullException("record");
            }
            m_record = record;
        }

        internal DataValidationRecord DVRecord
        {
            get { return m_record; }
        }

        public CellDataType AllowType
        {
            get { return m_record.DataType; }
            set { m_record.DataType = value; }
        }

        public AlertStyleType AlertStyle
        {
            get { return m_record.AlertStyle; }
            set { m_record.AlertStyle = value; }
        }

        public ValidationComparisonOperator CompareOperator
        {
            get { return m_record.ComparisonOperator; }
            set { m_record.ComparisonOperator = value; }
        }

        public bool IgnoreBlank
        {
            get { return m_record.IgnoreBlanks; }
            set { m_record.IgnoreBlanks = value; }
        }

        public bool IsSuppressDropDownArrow
        {
            get { return !m_record.InCellDropdown; }
            set { m_record.InCellDropdown = !value; }
        }

        public bool ShowInput
        {
            get { return m_record.ShowInputMessage; }
            set { m_record.ShowInputMessage = value; }
        }

        public bool ShowError
        {
            get { return m_record.ShowErrorMessage; }
            set { m_record.ShowErrorMessage = value; }
        }

        public string ErrorTitle
        {
            get { return m_record.ErrorTitle; }
            set { m_record.ErrorTitle = value; }
        }

        public string ErrorMessage
        {
            get { return m_record.ErrorText; }
            set { m_record.ErrorText = value; }
        }

        public string InputTitle
        {
            get { return m_record.PromptTitle; }
            set { m_record.PromptTitle = value; }
        }

        public string InputMessage
        {
            get { return m_record.PromptText; }
            set { m_record.PromptText = value; }
        }

        // The cell areas the validation covers, as "A1" or "A1:B2" (the record keeps them zero-based).
        public string[] DVRanges
        {
            get
            {
                TAddr[] addresses = m_record.Addresses;
                string[] result = new string[addresses.Length];
                for (int i = 0; i < addresses.Length; i++)
                {
                    TAddr addr = addresses[i];
                    result[i] = CellKeyHelper.GetAddressLocal(addr.FirstRow + 1, addr.FirstCol + 1, addr.LastRow + 1, addr.LastCol + 1);
                }
                return result;
            }
        }

        // Whether the one-based cell lies in one of the validation's areas.
        internal bool ContainsCell(int row, int column)
        {
            TAddr[] addresses = m_record.Addresses;
            for (int i = 0; i < addresses.Length; i++)
            {
                TAddr addr = addresses[i];
                if (row > addr.FirstRow && row <= addr.LastRow + 1 && column > addr.FirstCol && column <= addr.LastCol + 1)
                {
                    return true;
                }
            }
            return false;
        }

        // Adds a cell area to the validation.
        internal void cpo(TAddr addr)
        {
            m_record.AddAddress(addr);
        }

        // Sets the first or second formula from its text.
        internal void cpo(string formula, FormulaUtil formulaUtil, bool isFirst)
        {
            Ptg[] tokens = formulaUtil.ParseFormulaString(formula);
            if (isFirst)
            {
                m_record.Formula1 = tokens;
            }
            else
            {
                m_record.Formula2 = tokens;
            }
        }

        // The text of the first or second formula; null when the validation has none.
        internal string GetFirstSecondFormula(FormulaUtil formulaUtil, bool isFirst)
        {
            Ptg[] tokens = isFirst ? m_record.Formula1 : m_record.Formula2;
            if (tokens == null || tokens.Length == 0)
            {
                return null;
            }
            return formulaUtil.ToFormulaString(tokens);
        }

        // Parses a validation formula for the sheet (a leading '=' is taken off the text); a cell position above zero
        // makes the references relative to that cell.
        internal static Ptg[] cpo(ref string value, Dictionary<string, string> names, XlsWorksheet sheet, int row, int column)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            if (value.StartsWith("=", StringComparison.Ordinal))
            {
                value = value.Substring(1);
            }
            FormulaUtil formulaUtil = sheet.ParentWorkbook.FormulaUtil;
            Ptg[] tokens = formulaUtil.ParseFormula(value, sheet, names);
            if (row > 0 && column > 0)
            {
                tokens = formulaUtil.ToNativeTokens(tokens, row, column, sheet.Workbook);
            }
            return tokens;
        }
    }

    public class XlsDataValidationTable : XlsObject
    {
        private readonly List<XlsDataValidationCollection> m_groups = new List<XlsDataValidationCollection>();

        internal XlsDataValidationTable(IApplicationContext application, object parent)
            : base(application, parent)
        {
        }

        public int Count
        {
            get { return m_groups.Count; }
        }

        public XlsDataValidationCollection this[int index]
        {
            get { return m_groups[index]; }
        }

        // The drop-down lists the sheet's validations show (each is a drawing object in a saved .xls).
        public int ShapesCount
        {
            get
            {
                int count = 0;
                foreach (XlsDataValidationCollection group in m_groups)
                {
                    foreach (XlsValidation validation in group)
                    {
                        if (validation.AllowType == CellDataType.User && !validation.IsSuppressDropDownArrow)
                        {
                            count++;
                        }
                    }
                }
                return count;
            }
        }

        // Starts a group with the given DVAL record.
        internal XlsDataValidationCollection Add(ValueFlagsRecord record)
        {
            XlsDataValidationCollection group = new XlsDataValidationCollection(AppImplementation, this, record);
            m_groups.Add(group);
            return group;
        }

        // The validation that covers the cell (a key of CellKeyHelper); null when none does.
        internal XlsValidation FindDataValidation(long cellKey)
        {
            int row = CellKeyHelper.GetRow(cellKey);
            int column = CellKeyHelper.GetColumn(cellKey);
            foreach (XlsDataValidationCollection group in m_groups)
            {
                foreach (XlsValidation validation in group)
                {
                    if (validation.ContainsCell(row, column))
                    {
                        return validation;
                    }
                }
            }
            return null;
        }
    }
}

namespace MellaRio.Core.Spreadsheet.Collections
{
    public class XlsDataValidationCollection : CollectionExtended<XlsValidation>
    {
        private ValueFlagsRecord m_record;

        internal XlsDataValidationCollection(IApplicationContext application, object parent)
            : this(application, parent, (ValueFlagsRecord)RecordFactory.CreateRecord(TBIFFRecord.DVal))
        {
        }

        internal XlsDataValidationCollection(IApplicationContext application, object parent, ValueFlagsRecord record)
            : base(application, parent)
        {
            if (record == null)
            {
                throw new ArgumentNullException("record");
            }
            m_record = record;
        }

        // Reads the DVAL record at index and the DV records it counts; index is left on the last record read.
        internal XlsDataValidationCollection(IApplicationContext application, object parent, List<BiffRecordRaw> records, ref int index)
            : this(application, parent, (ValueFlagsRecord)records[index])
        {
            int count = (int)m_record.QuaternaryValue;
            for (int i = 0; i < count; i++)
            {
                index++;
                Add(new XlsValidation(this, (DataValidationRecord)records[index]));
            }
        }

        internal ValueFlagsRecord DVRecord
        {
            get { return m_record; }
        }

        public bool IsPromptBoxVisible
        {
            get { return m_record.FirstFlag; }
            set { m_record.FirstFlag = value; }
        }

        public bool IsPromptBoxPositionFixed
        {
            get { return m_record.SecondFlag; }
            set { m_record.SecondFlag = value; }
        }

        // The prompt box position: left (x) and top (y), as the DVAL record stores them in that order.
        public int PromptBoxHPosition
        {
            get { return m_record.PrimaryValue; }
            set { m_record.PrimaryValue = value; }
        }

        public int PromptBoxVPosition
        {
            get { return m_record.SecondaryValue; }
            set { m_record.SecondaryValue = value; }
        }

        public XlsWorkbook Workbook
        {
            get { return (XlsWorkbook)FindParent(typeof(XlsWorkbook), true); }
        }

        public XlsWorksheet Worksheet
        {
            get { return (XlsWorksheet)FindParent(typeof(XlsWorksheet), true); }
        }
    }
}
