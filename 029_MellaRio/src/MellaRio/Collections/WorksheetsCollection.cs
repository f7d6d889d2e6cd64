// Class held by no folder: the worksheets of a workbook, written from its callers (XlsWorkbook makes it with the
// factory and fills it with Add(name); the Workbook front and the programs index it and count it). Each sheet is
// made by the factory, so it is the public MellaRio.Worksheet. It is also the workbook's own sheet list
// (XlsWorkbook.InnerWorksheets, IWorkbook.Worksheets), which reads sheets from a BIFF stream into it; each sheet
// also takes its tab in the workbook's tab sheets (XlsWorkbook.Objects).
using System;
using System.Collections;
using System.Collections.Generic;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;

namespace MellaRio.Collections
{
    public partial class WorksheetsCollection : IEnumerable<Worksheet>, IWorksheets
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

        IWorksheet IWorksheets.this[int index]
        {
            get { return sheets[index]; }
        }

        IWorksheet IWorksheets.this[string name]
        {
            get { return this[name]; }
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
            workbook.Objects.AddInOrder(sheet);
            return sheet;
        }

        // Reads the next sheet of a BIFF stream (the reader stands at its BOF record) and appends it.
        internal Worksheet Add(BiffRecordReader2 reader, ExcelParseOptions options, bool skipParsing,
            Dictionary<int, int> formatIndexes, MellaRio.Core.Spreadsheet.Security.IDecryptor decryptor)
        {
            Worksheet sheet = (Worksheet)factory.CreateWorksheet(workbook, reader, options, skipParsing, formatIndexes, decryptor);
            sheet.Index = sheets.Count;
            sheets.Add(sheet);
            workbook.Objects.AddInOrder(sheet);
            return sheet;
        }

        // Appends a sheet made elsewhere (a sheet of another kind read from the stream).
        internal void Add(XlsWorksheet sheet)
        {
            Worksheet added = (Worksheet)sheet;
            added.Index = sheets.Count;
            sheets.Add(added);
            workbook.Objects.AddInOrder(added);
        }

        internal void Clear()
        {
            foreach (Worksheet sheet in sheets)
            {
                workbook.Objects.Remove(sheet);
            }
            sheets.Clear();
        }

        // Searches of the whole workbook (XlsWorkbook.FindOne/FindAll): each sheet's used range in sheet order, through
        // the range's own Find rules; the first cell found, or every cell found (null when none).
        internal IXLSRange FindFirst(string findValue, FindType flags)
        {
            return FindFirst(range => range.FindFirst(findValue, flags));
        }

        internal IXLSRange FindFirst(double findValue, FindType flags)
        {
            return FindFirst(range => range.FindFirst(findValue, flags));
        }

        internal IXLSRange FindFirst(bool findValue)
        {
            return FindFirst(range => range.FindFirst(findValue));
        }

        internal IXLSRange FindFirst(DateTime findValue)
        {
            return FindFirst(range => range.FindFirst(findValue));
        }

        internal IXLSRange FindFirst(TimeSpan findValue)
        {
            return FindFirst(range => range.FindFirst(findValue));
        }

        internal CellRange[] FindAll(string findValue, FindType flags)
        {
            return FindAll(range =>
            {
                List<CellRange> found = range.FindAll(findValue, flags);
                return found != null ? found.ToArray() : null;
            });
        }

        internal CellRange[] FindAll(double findValue, FindType flags)
        {
            return FindAll(range => range.FindAll(findValue, flags));
        }

        internal CellRange[] FindAll(bool findValue)
        {
            return FindAll(range => range.FindAll(findValue));
        }

        internal CellRange[] FindAll(DateTime findValue)
        {
            return FindAll(range => range.FindAll(findValue));
        }

        internal CellRange[] FindAll(TimeSpan findValue)
        {
            return FindAll(range => range.FindAll(findValue));
        }

        private IXLSRange FindFirst(Func<XlsRange, IXLSRange> find)
        {
            foreach (Worksheet sheet in sheets)
            {
                IXLSRange found = find((XlsRange)sheet.AllocatedRange);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        private CellRange[] FindAll(Func<XlsRange, CellRange[]> find)
        {
            List<CellRange> all = new List<CellRange>();
            foreach (Worksheet sheet in sheets)
            {
                CellRange[] found = find((XlsRange)sheet.AllocatedRange);
                if (found != null)
                {
                    all.AddRange(found);
                }
            }
            return all.Count > 0 ? all.ToArray() : null;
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
