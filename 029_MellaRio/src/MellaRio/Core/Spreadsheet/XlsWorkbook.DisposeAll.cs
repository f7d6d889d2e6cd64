/*
 * Tears down a workbook's state and loads a workbook from a file or stream. LoadFromFile opens the
 * file and hands the stream to LoadFromStream, which sends compound-file (97-2003) input through
 * ParseStorage and the BIFF record reader, and sends the other supported versions to LoadOpenXml
 * and a WorkbookDataHolder. The compound file created for 97-2003 input is kept in pageSetupRecord
 * until DisposeAll disposes it. DisposeAll calls ClearAll to empty the collections, then drops the
 * dictionary and destroys the native heap.
 */
using System;
using System.IO;
using System.Diagnostics.CodeAnalysis;
using MellaRio;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Security;

namespace MellaRio.Core.Spreadsheet
{
    public partial class XlsWorkbook
    {
        /// <summary>
        ///     Clears managed and unmanaged data.
        /// </summary>
        protected void DisposeAll()
        {
            // These two collections release their internal data before ClearAll empties them,
            // while their items can still be reached.
            this.objects.DisposeInternalData();
            this.mExtBooks.DisposeInternalData();
            this.ClearAll();
            // ClearAll has already cleared the dictionary, so here the reference is also set to
            // null.
            if (this.mDictionary != null)
            {
                this.mDictionary.Clear();
                this.mDictionary = null;
            }
            // The handle is reset to IntPtr.Zero after HeapDestroy, so a second DisposeAll call
            // skips the destroy.
            if (this.heapHandle != IntPtr.Zero)
            {
                Heap.HeapDestroy(this.heapHandle);
                this.heapHandle = IntPtr.Zero;
            }
            // This holds the compound file that LoadFromStream creates for 97-2003 input.
            if (this.pageSetupRecord != null)
                this.pageSetupRecord.Dispose();
        }

        /// <summary>
        ///     Clear all objects in workbook.
        /// </summary>
        protected void ClearAll()
        {
            this.mStyles.Clear();
            // Each worksheet is cast to XlsWorksheet and has aad called before the list is
            // emptied, because afterwards it can no longer be reached through mWorksheets.
            foreach (var sheet in this.mWorksheets)
                (sheet as XlsWorksheet).aad();
            this.mWorksheets.Clear();
            this.mRecords.Clear();
            this.mNameRecords.Clear();
            this.mCellValueWriters.Clear();
            this.palette.Clear();
            // Collections with null checks may never have been created, while the unguarded calls
            // above expect their collections to exist.
            if (this.mExtFormats != null)
                this.mExtFormats.Clear();
            this.mFonts.Clear();
            this.mFormats.ClearEntries();
            if (this.mDictionary != null)
                this.mDictionary.Clear();
            if (this.mExtendedFormats != null)
                this.mExtendedFormats.Clear();
            if (this.mFonts != null)
                this.mFonts.Clear();
            if (this.mExtBooks != null)
                this.mExtBooks.Clear();
            if (this.mAddInUdfs != null)
                this.mAddInUdfs.Clear();
            if (this.fUserInfo != null)
                this.fUserInfo.Clear();
            if (this.fDocumentSummary != null)
                this.fDocumentSummary.Clear();
            if (this.fontsByName != null)
                this.fontsByName.Clear();
            if (this.fontsByKey != null)
                this.fontsByKey.Clear();
            // These references are set to null rather than disposed here.
            this.mDataHolder = null;
            if (this.objects != null)
                this.objects.Clear();
            this.bapy = null;
            this.sstStream = null;
            // Each name is disposed before the list is cleared, and every entry must be an XlsName
            // or the cast throws InvalidCastException.
            foreach (var name in this.fNames)
            {
                XlsName xlsName = (XlsName)name;
                xlsName.Dispose();
            }
            this.fNames.Clear();
        }

        /// <summary>
        ///     Releases resources held by the extended formats.
        /// </summary>
        internal void ReleaseExtendedFormats()
        {
            // Returns without doing anything when no extended formats were created.
            if (this.mExtFormats == null)
                return;
            foreach (ExtendedFormat2 format in this.mExtFormats)
                format.ReleaseResources();
        }

        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
        private void LoadPivotCaches(IStringList storage, IDecryptor decryptor)
        {
            // Only the storage is checked for null, and the decryptor is passed through as given.
            if (storage == null)
                throw new ArgumentNullException("iStorage");
            this.pivotCaches = new Collections.XlsPivotCachesCollection(this.AppImplementation, this,
                storage, decryptor);
        }

        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
        [SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
        private void ParseStorage(IStringList storage, ExcelParseOptions parseOptions, string password)
        {
            // The "Workbook" stream is looked up without regard to case. If it is missing but
            // "EncryptedPackage" exists, the error reports a wrong password; otherwise it reports
            // an unsupported format.
            string streamName = FindStreamName(storage, "Workbook");
            if (streamName == null)
            {
                streamName = FindStreamName(storage, "EncryptedPackage");
                if (streamName != null)
                    throw new ApplicationException(Resources.ExcelAndPasswordNotMatch);
                throw new ApplicationException(Resources.RequiredExcelForamt);
            }
            // The optional stream is copied and the package is loaded before any BIFF record is
            // read.
            this.CopyOptionalStream(storage);
            this.LoadPackage(storage);
            // This flag is ANDed into mHasMacros after the records are read. For example, if
            // ReadRecords sets mHasMacros to true but Contains("Workbook") returns false, the
            // result is false.
            bool hasWorkbookStream = storage.Contains("Workbook");
            this.banx = storage.ContainsStream("User Selection");
            this.bany = storage.ContainsStream("PivotCache");
            // The decryptor is still null when the pivot caches load, because it is only assigned
            // from ReadRecords below.
            IDecryptor decryptor = null;
            // Pivot caches are loaded only when the storage contains "Author".
            if (storage.Contains("Author"))
                this.LoadPivotCaches(storage, decryptor);
            // Both the stream and the reader are disposed when reading ends, even if an exception
            // is thrown.
            using (StorageStream stream = storage.OpenStream(streamName))
            using (BiffRecordReader2 reader = new BiffRecordReader2(stream))
                decryptor = this.ReadRecords(reader, parseOptions, password);
            this.mHasMacros &= hasWorkbookStream;
        }

        private void CopyOptionalStream(IStringList storage)
        {
            // When the stream is absent, the method returns and leaves bapy unchanged.
            if (!storage.ContainsStream("\x0005arjzsynitczlvv"))
                return;
            StorageStream stream = storage.OpenStream("\x0005arjzsynitczlvv");
            // The buffer's capacity comes from the stream length cast to int, and the source
            // stream is rewound and closed after the copy.
            this.bapy = new MemoryStream((int)stream.Length);
            UtilityMethods.CopyStream(stream, this.bapy);
            stream.Position = 0L;
            stream.Close();
        }

        private void LoadOptionalStorage(IStringList storage)
        {
        }

        /// <summary>
        /// A linear, case-insensitive search under the current culture. It returns the first
        /// matching name with the casing stored in the storage, or null if none matches. For
        /// example, a stored "WORKBOOK" matches "Workbook", and "WORKBOOK" is returned.
        /// </summary>
        private static string FindStreamName(IStringList storage, string streamName)
        {
            if (streamName == null)
                throw new ArgumentNullException(nameof(streamName));
            if (streamName.Length == 0)
                throw new ArgumentException("Stream name cannot be empty.", nameof(streamName));
            string[] names = storage.StreamNames;
            string result = null;
            for (int index = 0; index < names.Length; index++)
            {
                string name = names[index];
                if (string.Compare(name, streamName, StringComparison.CurrentCultureIgnoreCase) == 0)
                {
                    result = name;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Loads workbook from the file
        /// using defined <see cref="T:System.IO.Stream"/>.
        /// </summary>
        /// <param name="inputStream"><see cref="T:System.IO.Stream"/> has workbook inside.</param>
        /// <param name="password">Password of workbook.</param>
        [SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters", MessageId = "1#")]
        private void LoadOpenXml(Stream inputStream, string password)
        {
            // Format records are initialized before the data holder is built from the stream, and
            // themeColors is then filled by reference through aiwn.
            if (inputStream == null)
                throw new ArgumentNullException(nameof(inputStream));
            this.mFormats.InitializeRecords();
            this.mDataHolder = new WorkbookDataHolder(this, inputStream, password);
            this.mDataHolder.aiwn(ref this.themeColors);
        }

        /// <summary>
        /// Load workbook from a file
        /// using defined <see cref="T:System.IO.Stream"/>.
        /// </summary>
        /// <param name="fileName">Path to file.</param>
        /// <param name="password">Password of workbook.</param>
        /// <param name="version">Workbook version.</param>
        /// <param name="parseOptions">Parse options of XLS format file.</param>
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
        private void LoadFromFile(string fileName, string password, ExcelVersion version, ExcelParseOptions parseOptions)
        {
            // The file is opened read-only and shared for reading, and it is closed when
            // LoadFromStream returns or throws.
            using (FileStream fileStream =
                new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
                this.LoadFromStream(fileStream, password, version, parseOptions);
        }

        private void LoadFromStream(Stream inputStream, string password, ExcelVersion version, ExcelParseOptions parseOptions)
        {
            // This flag is set before the version is checked, so both loading paths see it as
            // true.
            this.isCompressed = true;

            // If 97-2003 is requested but the stream is not a compound file, the input is treated
            // as 2010 and the Version property is updated. For example, a zip-based workbook
            // passed as Version97to2003 goes to LoadOpenXml.
            if (version == ExcelVersion.Version97to2003 && !CompoundFile2.IsCompoundFile(inputStream))
            {
                version = ExcelVersion.Version2010;
                Version = version;
            }

            if (version == ExcelVersion.Version97to2003)
            {
                // The early return keeps the Open XML path from running after the compound file
                // has been parsed.
                this.pageSetupRecord = this.AppImplementation.CreateCompoundFile(inputStream);
                IStringList storage = this.pageSetupRecord.RootStorage;
                this.ParseStorage(storage, parseOptions, password);
                return;
            }

            // Only the 2007, 2010, 2013 and 2016 versions reach LoadOpenXml; every other version
            // throws ArgumentOutOfRangeException.
            if (version != ExcelVersion.Version2007 && version != ExcelVersion.Version2010 &&
                version != ExcelVersion.Version2013 && version != ExcelVersion.Version2016)
            {
                throw new ArgumentOutOfRangeException(Resources.ExcelVersionNotSupport);
            }

            this.LoadOpenXml(inputStream, password);
        }

        /// <summary>
        /// This overload reads the records with default parse options and no password.
        /// </summary>
        private void ReadRecords(BiffRecordReader2 reader)
        {
            this.ReadRecords(reader, ExcelParseOptions.Default, null);
        }
    }
}
