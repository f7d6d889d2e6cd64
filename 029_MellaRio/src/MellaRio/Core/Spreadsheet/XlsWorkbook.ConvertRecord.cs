using System;
using System.IO;
using System.Text.RegularExpressions;
using MellaRio.Core.Spreadsheet.Collections;

namespace MellaRio.Core.Spreadsheet {
    public partial class XlsWorkbook : XlsObject, IWorkbook
    {
        #region Internal Methods

        internal ExtendedFormat2 ConvertRecord(ExtendedFormat2 record, bool encode)
        {
            if (record == null)
                throw new ArgumentNullException(RecordTableEnumerator.b("", 5));

            if (encode)
                record = mExtFormats.AddEntry(record);
            else
                record = mExtFormats.AttachItem(record);

            return record;
        }

        #region Clipboard

        // called by nothing built (only by CopyToClipboard(), itself unused); the application context has no range clipboard
#if MELLARIO_CLIPBOARD_UNUSED
        protected internal void CopyToClipboard(
            XlsWorksheet sheet)
        {
            if (sheet == null)
                sheet = activeWorksheet as XlsWorksheet;

            IWorksheet source = sheet == null ? Worksheets[0] : sheet;
            AppImplementation.GetRangeClipboard(source).CopyToClipboard();
        }
#endif

		protected internal void Paste()
        {
            System.Windows.Forms.IDataObject dataObject =
                System.Windows.Forms.Clipboard.GetDataObject();
            if (dataObject == null)
                return;

            if (!dataObject.GetDataPresent(
                RecordTableEnumerator.b("", 12), true))
                return;

            object obj = dataObject.GetData(
                RecordTableEnumerator.b("", 12));
            if (obj == null)
                return;

            BiffRecordReader2 dr = new BiffRecordReader2((Stream)obj);
            dr.ReadNextRecord();
            this.ReadRecords(dr);
        }

        #endregion

        #region External Reference

        protected int InsertSelfSupbook()
        {
            return mExtBooks.InsertSelfSupbook();
        }

        /// <summary>
        /// Adds a reference to a sheet or to a range of sheets.
        /// </summary>
        /// <param name="sheetName">Sheet name or sheet range.</param>
        /// <returns>Index of the reference.</returns>
        protected internal int AddSheetReference(
            string sheetName)
        {
            string[] sheetNames = sheetName.Split(':');
            if (sheetNames.Length > 2)
                throw new ArgumentException(
                    RecordTableEnumerator.b("", 13));

            sheetName = sheetNames[0];
            string lastSheetName = sheetNames[sheetNames.Length - 1];
            IWorksheet sheet = Worksheets[sheetName];
            IWorksheet lastSheet = Worksheets[lastSheetName];
            if (sheet != null && lastSheet != null)
                return this.AddSheetReference(sheet, lastSheet);

            Match match = sParseRangeReference.Match(sheetName);
            if (!match.Success || match.Value != sheetName)
                throw new ArgumentException(
                    RecordTableEnumerator.b("", 13));

            string name = match.Groups[
                RecordTableEnumerator.b("", 13)].Value;

            int nameLength = name.Length;
            if (nameLength == 0)
                return AddBrokenSheetReference();

            if (nameLength >= 2)
                name = name.Substring(1, nameLength - 2);

            string path = match.Groups[
                RecordTableEnumerator.b("", 13)].Value;

            return this.ResolveExternSheetIndex(name, path);
        }

        private int ResolveExternSheetIndex(
            string bookName, string sheetName)
        {
            int first, last;
            if (bookName == null)
                throw new ArgumentNullException(
                    RecordTableEnumerator.b("", 1));

            if (sheetName == null)
                throw new ArgumentNullException(
                    RecordTableEnumerator.b("", 1));

            first = -1;
            last = ushort.MaxValue - 1;

            if (bookName.Length == 0)
            {
                bookName = sheetName;
                sheetName = null;
            }

            XlsExternWorkbook book = mExtBooks[bookName];
            if (book != null)
            {
                first = book.Index;
            }
            else
            {
                bool isXmlVersion =
                    Version == ExcelVersion.Version2007 ||
                    Version == ExcelVersion.Version2010 ||
                    Version == ExcelVersion.Version2013 ||
                    Version == ExcelVersion.Version2016;

                int bookIndex;
                if (!Loading || !isXmlVersion ||
                    !int.TryParse(bookName, out bookIndex))
                    throw new ArgumentNullException(
                        RecordTableEnumerator.b("", 1));

                first = bookIndex - 1;
                book = mExtBooks[first];
            }

            if (sheetName != null)
                last = book.IndexOf(sheetName);

            return AddSheetReference(first, last, last);
        }

        protected internal int AddSheetReference(IWorksheet sheet)
        {
            return this.AddSheetReference(sheet, sheet);
        }

        protected internal int AddSheetReference(
            IWorksheet sheet, IWorksheet lastSheet)
        {
            if (sheet == null)
                throw new ArgumentNullException(
                    RecordTableEnumerator.b("", 1));

            if (sheet.Workbook != this)
                throw new ArgumentException(
                    RecordTableEnumerator.b("", 1));

            int supIndex = InsertSelfSupbook();
            int firstSheetIndex = ((INamedRange2)sheet).RealIndex;
            int lastSheetIndex = ((INamedRange2)lastSheet).RealIndex;

            return ExternSheet.FindOrAddEntry(
                supIndex,
                firstSheetIndex,
                lastSheetIndex);
        }

        protected internal int AddSheetReference(ITabSheet sheet)
        {
            if (sheet == null)
                throw new ArgumentNullException(
                    RecordTableEnumerator.b("", 8));

            if (sheet.Workbook != this)
                throw new ArgumentException(
                    RecordTableEnumerator.b("", 8));

            if (!(sheet is IWorksheet))
                return -1;

            int supIndex = InsertSelfSupbook();
            int firstSheetIndex = ((INamedRange2)sheet).RealIndex;

            return ExternSheet.FindOrAddEntry(
                supIndex, firstSheetIndex, firstSheetIndex);
        }

        protected internal int AddSheetReference(
            int supIndex, int firstSheetIndex, int lastSheetIndex)
        {
            return ExternSheet.FindOrAddEntry(
                supIndex,
                firstSheetIndex,
                lastSheetIndex);
        }

        protected internal int AddBrokenSheetReference()
        {
            int supIndex = InsertSelfSupbook();
            return ExternSheet.FindOrAddEntry(supIndex, 0xFFFF, 0xFFFF);
        }

        protected internal void DecreaseSheetIndex(int index)
        {
            if (ExternSheet == null || ExternSheet.EntryArray() == null)
                return;

            int firstInternalIndex = mExtBooks.GetFirstInternalIndex();
            ExternSheetRecord.ExternSheetEntry[] references = ExternSheet.EntryArray();
            int referencesCount = references.Length;
            for (int i = 0; i < referencesCount; i++)
            {
                ExternSheetRecord.ExternSheetEntry reference = references[i];
                if (reference.SupBookIndex() != firstInternalIndex)
                    continue;

                int refFirstSheetIndex = reference.FirstTab();
                if (refFirstSheetIndex > index &&
                    refFirstSheetIndex != 0xFFFF &&
                    refFirstSheetIndex != 0xFFFE)
                    reference.LastTab((ushort)(reference.FirstTab() - 1));
                else if (refFirstSheetIndex == index)
                    reference.LastTab(0xFFFF);

                int refLastSheetIndex = reference.LastTab();
                if (refLastSheetIndex > index &&
                    refLastSheetIndex != 0xFFFF &&
                    refLastSheetIndex != 0xFFFE)
                    reference.SupBookIndex((ushort)(reference.LastTab() - 1));
                else if (refLastSheetIndex == index)
                    reference.SupBookIndex(0xFFFF);
            }
        }

        protected internal void IncreaseSheetIndex(int index)
        {
            if (ExternSheet == null || ExternSheet.EntryArray() == null)
                return;

            ExternSheetRecord.ExternSheetEntry[] references = ExternSheet.EntryArray();
            int i = 0;
            int count = references.Length;

            while (i < count)
            {
                ExternSheetRecord.ExternSheetEntry reference = references[i];

                if (reference.FirstTab() >= index)
                    reference.LastTab((ushort)(reference.FirstTab() + 1));

                if (reference.LastTab() >= index)
                    reference.SupBookIndex((ushort)(reference.LastTab() + 1));

                ++i;
            }
        }

        protected internal void MoveSheetIndex(
            int iOldIndex, int iNewIndex)
        {
            if (ExternSheet == null || ExternSheet.EntryArray() == null)
                return;

            if (iOldIndex == iNewIndex)
                return;

            ExternSheetRecord.ExternSheetEntry[] references = ExternSheet.EntryArray();
            int index = 0;
            int count = references.Length;
            while (index < count)
            {
                int refBookIndex = index;
                if (this.IsLocalReference(refBookIndex))
                {
                    ExternSheetRecord.ExternSheetEntry reference = references[index];
                    reference.LastTab((ushort)
						AdjustIndexForMove(reference.FirstTab(), iOldIndex, iNewIndex));

                    reference.SupBookIndex((ushort)
						AdjustIndexForMove(reference.LastTab(), iOldIndex, iNewIndex));
                }

                ++index;
            }
        }

        protected internal void UpdateActiveSheetAfterMove(
            int iOldIndex, int iNewIndex)
        {
            int oldIndex = ActiveSheetIndex;
            if (oldIndex == iOldIndex)
                oldIndex = iNewIndex;
            else if (oldIndex >= iNewIndex && oldIndex < iOldIndex)
                oldIndex++;
            else if (oldIndex > iOldIndex && oldIndex <= iNewIndex)
                oldIndex--;

            ActiveSheetIndex = oldIndex;
        }

        /// <summary>
        /// Moves <paramref name="oldIndex"/> inside bounds of the current 
        /// shift interval.
        /// </summary>
        /// <param name="oldIndex">Index to move.</param>
        /// <param name="iOldIndex">Index of the sheet that was moved.</param>
        /// <param name="iNewIndex">Final index of the moved sheet.</param>
        /// <returns>Corrected index.</returns>
        private int AdjustIndexForMove(
            int oldIndex, int iOldIndex, int iNewIndex)
        {
            if (oldIndex == iOldIndex)
                return iNewIndex;

            if (iOldIndex == iNewIndex)
                return oldIndex;

            int min = Math.Min(iOldIndex, iNewIndex);
            int max = Math.Max(iOldIndex, iNewIndex - 1);
            if (oldIndex < min || oldIndex > max)
                return oldIndex;

            return iNewIndex > iOldIndex ? oldIndex - 1 : oldIndex + 1;
        }

        #endregion

        #region Utils

        protected internal string GetSheetNameByReference(
            int reference)
        {
            return GetSheetNameByReference(reference, true);
        }

        /// <summary>
        /// Returns sheet name by 0-base reference index.
        /// </summary>
        /// <param name="reference">Index of the reference.</param>
        /// <param name="throwArgumentOutOfRange">Indicates whether should throw exception.</param>
        /// <returns>Sheet name.</returns>
        protected internal string GetSheetNameByReference(
            int reference, bool throwArgumentOutOfRange)
        {
            string rv = null;

            if (reference < 0 || reference >= ExternSheet.EntryCount())
            {
                if (throwArgumentOutOfRange)
                    throw new ArgumentOutOfRangeException(
                        RecordTableEnumerator.b("", 2));

                return null;
            }

            ExternSheetRecord.ExternSheetEntry refrence = ExternSheet.EntryArray()[reference];
            int book = refrence.SupBookIndex();
            if (book > mExtBooks.Count)
                throw new FormulaArgumentException();

            XlsExternWorkbook externBook = mExtBooks[book];
            if (externBook.IsInternalReference)
                rv = this.GetLocalSheetName(refrence);
            else
                rv = this.BuildExternSheetName(externBook, refrence, book);

            return rv;
        }

        private string BuildExternSheetName(
            XlsExternWorkbook externBook, ExternSheetRecord.ExternSheetEntry entry, 
            int bookIndex)
        {
            int firstSheetIndex = entry.FirstTab();
            string path = GetParentDirectory(externBook.URL);
            string rv = null;
            string extName = Path.GetFileName(externBook.URL);

            if (fSaving)
            {
                int skipped = 0;
                for (int i = bookIndex - 1; i >= 0; i--)
                {
                    XlsExternWorkbook workbook = mExtBooks[i];
                    if (workbook.IsInternalReference ||
                        string.IsNullOrEmpty(workbook.URL))
                        skipped++;
                }

                rv = string.Format(
                    RecordTableEnumerator.b("", 14), bookIndex - skipped + 1);
            }
            else
                rv = string.Concat(path, '[', extName, ']');

            rv += externBook.GetSheetName(firstSheetIndex);

            return rv;
        }

        #endregion

        #endregion
    }
}
