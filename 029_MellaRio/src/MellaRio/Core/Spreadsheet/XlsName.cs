// Class held by no folder: a defined name of the workbook (INamedRange's implementer over its NAME record),
// written from its callers: the name collections make it with a name and its place (or a name and the range it
// refers to), read it from a NAME record (Parse) and write it back (Serialize), renumber it (SetIndex, raising
// NameIndexChanged for the formulas that refer to it by place); the formulas mark it a function; the xlsx chart
// reader marks what kind of reference it is. The NAME record keeps the sheet of a local name in its itab field
// (NameRecord.DataLength), the hidden flag (Hidden), the function flag (Locked) and the built-in flag (Printed).
using System;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;

namespace MellaRio.Core.Spreadsheet
{
    public partial class XlsName : XlsObject, INamedRange, INamedEntry
    {
        public delegate void NameIndexChangedEventHandler(object sender, NameIndexChangedEventArgs e);

        private global::NameRecord record;
        private int index;

        public event NameIndexChangedEventHandler NameIndexChanged;

        internal XlsName(IApplicationContext application, object parent, string name, int index)
            : base(application, parent)
        {
            record = (global::NameRecord)RecordFactory.CreateRecord(TBIFFRecord.Name);
            record.Name = name;
            this.index = index;
        }

        internal XlsName(IApplicationContext application, object parent, string name, IXLSRange range, int index, bool setRange)
            : this(application, parent, name, index)
        {
            if (setRange)
            {
                RefersToRange = range;
            }
        }

        // A name read with its record (the XML spreadsheet reader); the collection numbers it when it is added.
        internal XlsName(IApplicationContext application, object parent, global::NameRecord nameRecord)
            : base(application, parent)
        {
            record = nameRecord;
        }

        internal global::NameRecord Record
        {
            get { return record; }
        }

        public string Name
        {
            get { return record.Name; }
        }

        public int Index
        {
            get { return index; }
        }

        internal XlsWorkbook Workbook
        {
            get { return FindParent(typeof(XlsWorkbook)) as XlsWorkbook; }
        }

        // A name of one sheet (the record's sheet number, 1-based; 0 for a workbook name).
        public bool IsLocal
        {
            get { return record.DataLength != 0; }
        }

        public IWorksheet Worksheet
        {
            get { return IsLocal ? Workbook.Worksheets[record.DataLength - 1] : null; }
        }

        public string Scope
        {
            get { return IsLocal ? Worksheet.Name : string.Empty; }
        }

        public bool Visible
        {
            get { return !record.Hidden; }
        }

        public bool IsBuiltIn
        {
            get { return record.Printed; }
        }

        public bool IsFunction
        {
            get { return record.Locked; }
            set { record.Locked = value; }
        }

        // A name of an external book; the names of this collection are the workbook's own.
        public bool IsExternName
        {
            get { return false; }
        }

        // What the xlsx chart reader found the name to refer to (numbers, text, several areas).
        internal bool IsNumReference { get; set; }

        internal bool IsStringReference { get; set; }

        internal bool IsMultiReference { get; set; }

        // The formula the name stands for, as text ("=Sheet1!$A$1:$B$2").
        public string Value
        {
            get { return GetValue(); }
        }

        internal string GetValue()
        {
            Ptg[] formula = record.Formula;
            if (formula == null || formula.Length == 0)
            {
                return string.Empty;
            }
            return "=" + Workbook.FormulaUtil.ToFormulaString(formula);
        }

        // The range of the name's formula when it is one sheet area, else null; setting it points the name there.
        public IXLSRange RefersToRange
        {
            get
            {
                string text = GetValue().TrimStart('=');
                string sheetName = CellKeyHelper.ExtractSheetName(ref text);
                if (string.IsNullOrEmpty(sheetName) || text.Length == 0)
                {
                    return null;
                }
                IWorksheets sheets = Workbook.Worksheets;
                for (int i = 0; i < sheets.Count; i++)
                {
                    if (string.Equals(sheets[i].Name, sheetName, StringComparison.OrdinalIgnoreCase))
                    {
                        return sheets[i][text];
                    }
                }
                return null;
            }
            set
            {
                record.Formula = value == null ? null : Workbook.FormulaUtil.ParseFormulaString(value.RangeGlobalAddress);
            }
        }

        internal void SetFormulaTokens(Ptg[] tokens)
        {
            record.Formula = tokens;
        }

        internal void SetIndex(int value)
        {
            SetIndex(value, true);
        }

        internal void SetIndex(int value, bool raiseEvent)
        {
            int oldIndex = index;
            index = value;
            if (raiseEvent && oldIndex != value && NameIndexChanged != null)
            {
                NameIndexChanged(this, new NameIndexChangedEventArgs(oldIndex, value));
            }
        }

        internal void Parse(global::NameRecord nameRecord)
        {
            record = nameRecord;
        }

        internal void Serialize(RecordArrayList records)
        {
            records.AddRecord(record);
        }
    }
}
