// Class held by no folder: the worksheets of a workbook, written from its callers (XlsWorkbook makes it with the
// factory and fills it with Add(name); the Workbook front and the programs index it and count it). Each sheet is
// made by the factory, so it is the public MellaRio.Worksheet.
using System.Collections;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet;

namespace MellaRio.Collections
{
    public class WorksheetsCollection : IEnumerable<Worksheet>
    {
        private readonly ExcelObjectFactory factory;
        private readonly XlsWorkbook workbook;
        private readonly List<Worksheet> sheets = new List<Worksheet>();

        internal WorksheetsCollection(ExcelObjectFactory factory, XlsWorkbook workbook)
        {
            this.factory = factory;
            this.workbook = workbook;
        }

        public int Count
        {
            get { return sheets.Count; }
        }

        public Worksheet this[int index]
        {
            get { return sheets[index]; }
        }

        // The sheet of that name (case as Excel compares sheet names: ignored), or null.
        public Worksheet this[string name]
        {
            get { return sheets.Find(s => string.Compare(s.Name, name, true) == 0); }
        }

        internal void EnsureCapacity(int count)
        {
            if (sheets.Capacity < count)
            {
                sheets.Capacity = count;
            }
        }

        public Worksheet Add(string name)
        {
            Worksheet sheet = (Worksheet)factory.CreateWorksheet(workbook);
            sheet.Name = name;
            sheet.Index = sheets.Count;
            sheets.Add(sheet);
            return sheet;
        }

        public IEnumerator<Worksheet> GetEnumerator()
        {
            return sheets.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
