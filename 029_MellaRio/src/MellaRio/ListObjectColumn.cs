// Written from its callers (the sheet's tables on the .xlsx path: WorksheetTable.SetIndex makes a column per cell of
// the header row and clones them; TableXmlReader reads the tableColumn attributes into them; TableXmlWriter.2 writes
// them back; WorksheetPartWriter.WriteListObjects and XlsWorksheet.ListObjects hand out the sheet's tables; the
// converters of 050/013 copy them into lists). The totals row function takes the names of ECMA-376 Part 1, 18.18.84
// ST_TotalsRowFunction (read with Enum.Parse ignoring case, written camel-cased), in the order of the standard.
using System;
using System.Collections.Generic;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

namespace MellaRio
{
    public enum ExcelTotalsCalculation
    {
        None,
        Sum,
        Min,
        Max,
        Average,
        Count,
        CountNums,
        StdDev,
        Var,
        Custom
    }
}

namespace MellaRio.Core
{
    // A column of a sheet table.
    public interface IListObjectColumn
    {
        int Id { get; }
        string Name { get; set; }
        string TotalsRowLabel { get; set; }
        ExcelTotalsCalculation TotalsCalculation { get; set; }
        string CalculatedFormula { get; set; }
    }
}

namespace MellaRio.Core.Spreadsheet.Tables
{
    internal class ListObjectColumn : IListObjectColumn
    {
        private string m_name;
        private int m_id;
        private WorksheetTable m_table;
        private int m_column;
        private string m_totalsRowLabel;
        private ExcelTotalsCalculation m_totalsCalculation;
        private string m_calculatedFormula;

        // name: the header cell text; id: the column's number in the table; column: the sheet column it stands on.
        public ListObjectColumn(string name, int id, WorksheetTable table, int column)
        {
            m_name = name;
            m_id = id;
            m_table = table;
            m_column = column;
        }

        public int Id
        {
            get { return m_id; }
        }

        internal void SetId(int value)
        {
            m_id = value;
        }

        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        public string TotalsRowLabel
        {
            get { return m_totalsRowLabel; }
            set { m_totalsRowLabel = value; }
        }

        public ExcelTotalsCalculation TotalsCalculation
        {
            get { return m_totalsCalculation; }
            set { m_totalsCalculation = value; }
        }

        public string CalculatedFormula
        {
            get { return m_calculatedFormula; }
            set { m_calculatedFormula = value; }
        }

        internal WorksheetTable Table
        {
            get { return m_table; }
        }

        internal int SheetColumn
        {
            get { return m_column; }
        }

        // A copy of the column for the copy of its table.
        internal ListObjectColumn Clone(WorksheetTable table)
        {
            ListObjectColumn result = (ListObjectColumn)MemberwiseClone();
            result.m_table = table;
            return result;
        }
    }

    // The tables of a sheet, in the order they were read or created.
    public class ListObjectCollection : CollectionExtended<IListObject>, IListObjects
    {
        private XlsWorksheet m_sheet;

        internal ListObjectCollection(IApplicationContext application, XlsWorksheet sheet)
            : base(application, sheet)
        {
            m_sheet = sheet;
        }

        // The table of that name (table names do not differ by case alone), or null.
        public IListObject this[string name]
        {
            get
            {
                for (int i = 0; i < Count; i++)
                {
                    IListObject table = this[i];
                    if (string.Equals(table.Name, name, StringComparison.OrdinalIgnoreCase))
                        return table;
                }
                return null;
            }
        }

        // A new table over range; its id is the workbook's next table id.
        public IListObject Create(string name, IXLSRange range)
        {
            XlsWorkbook book = m_sheet.ParentWorkbook;
            book.MaxTableIndex++;
            WorksheetTable table = new WorksheetTable(name, range, book.MaxTableIndex);
            Add(table);
            return table;
        }
    }
}
