// Class held by no folder: the workbook's supporting books (SUPBOOK list: the workbook itself for its 3-D
// references, external files, add-in functions), written from its callers: the sheet references and formulas
// (indexers by place and by file name, InsertSelfSupbook, GetFirstInternalIndex, GetBookByShortName), the xlsx
// external link reader (Add with a file and its sheet names), the BIFF reader (a SUPBOOK and the EXTERNNAME
// records after it), Clone and dispose.
using System;
using System.Collections.Generic;
using System.IO;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Security;

namespace MellaRio.Core.Spreadsheet.Collections
{
    public partial class XlsExternBookCollection : CollectionExtended<XlsExternWorkbook>, ICloneParent
    {
        // CRN, the cached cells of an external sheet (XCT, ExternCount, comes before them).
        private const TBIFFRecord CachedCells = (TBIFFRecord)0x005A;

        internal XlsExternBookCollection(IApplicationContext application, object parent)
            : base(application, parent)
        {
        }

        private XlsWorkbook Workbook
        {
            get { return FindParent(typeof(XlsWorkbook)) as XlsWorkbook; }
        }

        // The external book of that file (full path or name, case ignored), null when there is none.
        public XlsExternWorkbook this[string url]
        {
            get
            {
                foreach (XlsExternWorkbook book in InnerList)
                {
                    if (book.URL != null && string.Equals(book.URL, url, StringComparison.OrdinalIgnoreCase))
                    {
                        return book;
                    }
                }
                return null;
            }
        }

        public int Add(XlsExternWorkbook book)
        {
            book.Index = Count;
            base.Add(book);
            return book.Index;
        }

        // An external file (folder + name) with its sheet names; the place of the book already listed for it.
        public int Add(string fileDirectory, string fileName, List<string> sheetNames, List<string> names)
        {
            string url = string.Concat(fileDirectory, fileName);
            XlsExternWorkbook book = this[url];
            if (book != null)
            {
                return book.Index;
            }
            book = new XlsExternWorkbook(AppImplementation, this);
            book.URL = url;
            book.SetSheetNames(sheetNames);
            if (names != null)
            {
                foreach (string name in names)
                {
                    book.ExternNames.AddExternName(name);
                }
            }
            return Add(book);
        }

        // The place of the workbook's own book (SUPBOOK self reference over its sheets), added when missing.
        public int InsertSelfSupbook()
        {
            int index = GetFirstInternalIndex();
            if (index >= 0)
            {
                return index;
            }
            SupBookRecord record = (SupBookRecord)RecordFactory.CreateRecord(TBIFFRecord.SupBook);
            record.IsSelfReference = true;
            XlsWorkbook workbook = Workbook;
            record.ItemCount = (ushort)(workbook == null ? 0 : workbook.Worksheets.Count);
            return Add(new XlsExternWorkbook(AppImplementation, this, record));
        }

        public int GetFirstInternalIndex()
        {
            for (int i = 0; i < Count; i++)
            {
                if (this[i].IsInternalReference)
                {
                    return i;
                }
            }
            return -1;
        }

        // The external book whose file name (without folder) is that, null when there is none.
        public XlsExternWorkbook GetBookByShortName(string shortName)
        {
            foreach (XlsExternWorkbook book in InnerList)
            {
                if (book.URL != null && string.Equals(Path.GetFileName(book.URL), shortName, StringComparison.OrdinalIgnoreCase))
                {
                    return book;
                }
            }
            return null;
        }

        // Reads a SUPBOOK record and the EXTERNNAME records that follow it (the cached cell values of an
        // external book, XCT/CRN, are skipped).
        internal void Parse(BiffRecordReader2 reader, IDecryptor decryptor)
        {
            SupBookRecord record = (SupBookRecord)reader.ReadDecryptedRecord(decryptor);
            XlsExternWorkbook book = new XlsExternWorkbook(AppImplementation, this, record);
            Add(book);
            while (!reader.IsAtEnd)
            {
                TBIFFRecord type = reader.PeekRecordType();
                if (type == TBIFFRecord.ExternName)
                {
                    book.ExternNames.AddRecord((ExternNameRecord)reader.ReadDecryptedRecord(decryptor));
                }
                else if (type == TBIFFRecord.ExternCount || type == CachedCells)
                {
                    reader.ReadDecryptedRecord(decryptor);
                }
                else
                {
                    break;
                }
            }
        }

        public override object Clone(object parent)
        {
            XlsExternBookCollection clone = (XlsExternBookCollection)base.Clone(parent);
            clone.Clear();
            foreach (XlsExternWorkbook book in InnerList)
            {
                clone.Add((XlsExternWorkbook)book.Clone(clone));
            }
            return clone;
        }

        internal void DisposeInternalData()
        {
            foreach (XlsExternWorkbook book in InnerList)
            {
                book.Dispose();
            }
            Clear();
        }
    }
}
