// Class held by no folder: one supporting book of the workbook's references (a SUPBOOK record: the workbook
// itself, the add-in functions, or an external file with its sheet names), with its external names. Written from
// its callers: the sheet references and formulas (Index, URL, IsInternalReference, IndexOf/GetSheetIndex,
// GetSheetName, Worksheets), the external name collection (Workbook, ExternNames) and the xlsx link reader/writer.
using System;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

namespace MellaRio.Core.Spreadsheet
{
    public class XlsExternWorkbook : XlsObject, ICloneParent
    {
        private SupBookRecord supBook;
        private ExternNameCollection externNames;
        private SortedList<int, XlsExternWorksheet> worksheets = new SortedList<int, XlsExternWorksheet>();
        private int index;

        internal XlsExternWorkbook(IApplicationContext application, object parent)
            : this(application, parent, (SupBookRecord)RecordFactory.CreateRecord(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.SupBook))
        {
        }

        internal XlsExternWorkbook(IApplicationContext application, object parent, SupBookRecord record)
            : base(application, parent)
        {
            supBook = record;
            externNames = new ExternNameCollection(application, this);
            if (record.NameList != null)
            {
                for (int i = 0; i < record.NameList.Count; i++)
                {
                    worksheets.Add(i, new XlsExternWorksheet(application, this, i, record.NameList[i]));
                }
            }
        }

        internal SupBookRecord Record
        {
            get { return supBook; }
        }

        // Place in the workbook's book list (the SUPBOOK index the sheet references name).
        public int Index
        {
            get { return index; }
            set { index = value; }
        }

        // The external file; null for the workbook itself and the add-in functions.
        public string URL
        {
            get { return supBook.ExternalName; }
            set { supBook.ExternalName = value; }
        }

        public bool IsInternalReference
        {
            get { return supBook.IsSelfReference; }
        }

        // The add-in functions' book (SUPBOOK marker 0x3A01).
        public bool IsAddInFunctions
        {
            get { return supBook.IsEncoded; }
        }

        public bool IsFileLink
        {
            get { return !IsInternalReference && !IsAddInFunctions; }
        }

        // A link to an OLE/DDE source: an external book that lists no sheets.
        public bool IsOleLink
        {
            get { return IsFileLink && worksheets.Count == 0; }
        }

        public XlsWorkbook Workbook
        {
            get { return FindParent(typeof(XlsWorkbook)) as XlsWorkbook; }
        }

        internal ExternNameCollection ExternNames
        {
            get { return externNames; }
        }

        public SortedList<int, XlsExternWorksheet> Worksheets
        {
            get { return worksheets; }
        }

        public int SheetNumber
        {
            get { return worksheets.Count; }
        }

        // The program of an OLE link (the xlsx oleLink progId), as read and written back.
        public string ProgramId { get; set; }

        // Sheet names of an external book (the SUPBOOK's list); a new book lists the given ones.
        internal void SetSheetNames(IList<string> names)
        {
            supBook.NameList = names == null ? new List<string>() : new List<string>(names);
            worksheets.Clear();
            for (int i = 0; i < supBook.NameList.Count; i++)
            {
                worksheets.Add(i, new XlsExternWorksheet(AppImplementation, this, i, supBook.NameList[i]));
            }
        }

        public int IndexOf(string sheetName)
        {
            return GetSheetIndex(sheetName);
        }

        // The sheet's place in the book (names compared without case), -1 when the book has no such sheet.
        public int GetSheetIndex(string sheetName)
        {
            foreach (XlsExternWorksheet sheet in worksheets.Values)
            {
                if (string.Equals(sheet.Name, sheetName, StringComparison.OrdinalIgnoreCase))
                {
                    return sheet.Index;
                }
            }
            return -1;
        }

        public string GetSheetName(int sheetIndex)
        {
            XlsExternWorksheet sheet;
            return worksheets.TryGetValue(sheetIndex, out sheet) ? sheet.Name : null;
        }

        public object Clone(object parent)
        {
            XlsExternWorkbook clone = (XlsExternWorkbook)MemberwiseClone();
            clone.SetParent(parent);
            clone.supBook = (SupBookRecord)supBook.Clone();
            clone.externNames = (ExternNameCollection)externNames.Clone(clone);
            clone.worksheets = new SortedList<int, XlsExternWorksheet>();
            foreach (XlsExternWorksheet sheet in worksheets.Values)
            {
                clone.worksheets.Add(sheet.Index, new XlsExternWorksheet(AppImplementation, clone, sheet.Index, sheet.Name));
            }
            return clone;
        }
    }
}
