using System;
using System.Drawing;
using MellaRio.Core.Parser.Biff_Records;
using System.IO;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Parser;
using System.Collections.Generic;
using Spire.CompoundFile.XLS.Native;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.Security;
using MellaRio.Core;
using MellaRio.Collections;
using System.Runtime.CompilerServices;
using MellaRio.Core.Spreadsheet;
using System.Threading;

namespace MellaRio.Core.Spreadsheet
{
    public partial class XlsWorkbook : XlsObject, IWorkbook
    {
        #region Internal methods

        #region Extern sheets

        /// <summary>
        /// Creates dictionary where key is the index of extern sheet, 
        /// value is the index of the matching extern sheet entry in the current book.
        /// </summary>
        [CLSCompliant(false)]
        internal Dictionary<int, int> BuildIndexMap(ExternSheetRecord record, Dictionary<int, int> principalIndexes)
        {
            if (record == null)
                throw new ArgumentNullException("supbook");

            if (principalIndexes == null)
                throw new ArgumentNullException("principalIndexes");

            ExternSheetRecord csheet = ExternSheet;
            Dictionary<int, int> hashtable = new Dictionary<int, int>();
            
            int i = 0;            
            int len = record.EntryCount();
            ExternSheetRecord.ExternSheetEntry column;  
            int index;

            for (; i < len; i++)
            {
                column = record.EntryArray()[i];
                index = column.SupBookIndex();

                if (principalIndexes.ContainsKey(index))
                    index = principalIndexes[index];

                int i1 = csheet.FindOrAddEntry(index, column.FirstTab(), column.LastTab());

                hashtable.Add(i, i1);
            }

            return hashtable;
        }       

        #endregion

        // called by nothing built; XlsWorksheet has no per-sheet reset (aac())
#if MELLARIO_RESETWORKSHEETS_UNUSED
        internal void ResetWorksheets()
        {
            for (int i = 0, count = mWorksheets.Count; i < count; i++)
            {
                XlsWorksheet sheet = (XlsWorksheet)mWorksheets[i];
                sheet.aac();
            }
        }
#endif
        
        public void UpdateXFIndexes(int maxCount)
        {
            if (maxCount <= 0)
                throw new ArgumentOutOfRangeException("maxCount");

            for (int i = 0, count = mWorksheets.Count; i < count; i++)
            {
                XlsWorksheet sheet = mWorksheets[i];
                sheet.UpdateExtendedFormatIndex(maxCount);
            }
            
        }
        
        /// <summary>
        /// Gets whether cell is formatted or not.
        /// </summary>
        public bool IsFormatted(int xfIndex)
        {
            return xfIndex != DefaultXFIndex;
        }

        /// <summary>
        /// Gets the max digit width of the default font.
        /// </summary>
        public double GetMaxDigitWidth()
        {
            int[] items = StringUtil.ComputeFontMetrics(this);
            int w, h;

            w = items[2];
            h = items[3];
            return w;
        }

        /// <summary>
        /// Gets max height of the digits from the default font in units of screen resolution,
        /// by looking at the string "123456789" as representative.
        /// </summary>
        /// <returns>The height of digit in pixels.</returns>
        public double GetMaxDigitHeight()
        {            
            const string digits = "123456789";
            Font nativeFont;
            SizeF sizef;

            nativeFont = mStyles[0].Font.GenerateNativeFont();
            sizef = mGraphics.MeasureString(digits, nativeFont);
            return (int)Math.Ceiling(sizef.Height);            
        }

        /// <summary>
        /// Gets the max width of the Nth 0-9 digit from the specified font in units of screen resolution,
        /// by looking at the Nth digit as representative.
        /// </summary>
        /// <returns>The width of digit in pixels.</returns>
        public double GetMaxDigitWidth(Font font)
        {            
            // For screen resolution we need to use MeasureCharacterRanges. MeasureString() use printer resolution!            
            return MeasureDigitSizes(font, delegate(RectangleF digitBounds, ref double currentBest)
            {
                // return the highest width of all digits          
                UpdateMaxWidth(digitBounds, ref currentBest);
            });
        }

        /// <summary>
        /// Gets the max height of the characters 'p' and 'P' from the specified font in units of screen resolution.
        /// </summary>
        /// <returns>The height of digit in pixels.</returns>
        public double GetMaxDigitHeight(Font font)
        {            
            return MeasureDigitSizes(font, delegate(RectangleF digitBounds, ref double currentBest)
            {
                // return the highest height of all digits
                UpdateMaxHeight(digitBounds, ref currentBest);
            }, new char[] { 'p', 'P' });
        }

        private void UpdateMaxWidth(RectangleF measuredSize, ref double currentBest)
        {
            if (measuredSize.Width > currentBest)
                currentBest = measuredSize.Width;
        }
        private void UpdateMaxHeight(RectangleF measuredSize, ref double currentBest)
        {
            if (measuredSize.Height > currentBest)
                currentBest = measuredSize.Height;
        }

        private delegate void DigitSizeCallback(RectangleF measuredSize, ref double currentBest);

        private double MeasureDigitSizes(Font font, DigitSizeCallback callback)
        {
            return MeasureDigitSizes(font, callback, new char[] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9' });
        }

        private double MeasureDigitSizes(Font font, DigitSizeCallback callback, char[] digits)
        {
            StringFormat format = new StringFormat(StringFormat.GenericTypographic);

            if (font.Name.Equals("Comic Sans MS") && Version == ExcelVersion.Version97to2003)
            {
                format = new StringFormat(StringFormat.GenericDefault);
            }

            format.Alignment = StringAlignment.Near;

            StringFormat f = format;
            f.SetMeasurableCharacterRanges(new CharacterRange[] { new CharacterRange(1, 1) });

            RectangleF rect = new RectangleF(0, 0, 1000, 1000);

            double best = 0; // current best width

            int i = 0;
            int len = digits.Length;
            for (; i < len; i++)
            {
                char c = digits[i];
                rect = new RectangleF(0, 0, 1000, 1000);

                Region[] regions = mGraphics.MeasureCharacterRanges("#" + c, font, rect, format);
                Region reg = regions[0];
                rect = reg.GetBounds(mGraphics);

                callback(rect, ref best);                    
            }

            return best;
        }
        
        #region WidthFormat
        
        /// <summary>
        /// Converts column width to character count in Excel files (.xls).
        /// </summary>
        /// <param name="width">The width of a column.</param>
        /// <returns>The number of a characters.</returns>
        public double WidthToFileWidth(double width)
        {
            double mdw = MaxDigitWidth;
            return width > 1 ? 
                (width * mdw + 5)/mdw*256/256 : 
                width * (mdw + 5)/mdw*256/256;
        }

        /// <summary>
        /// Converts width in file to width in pixel.
        /// </summary>
        /// <param name="fileWidth">The file width.</param>
        /// <returns>The width in pixels.</returns>
        public double FileWidthToPixels(double fileWidth)
        {
            //'width = int( ( 256 * [widthcharacters] + int(128/[MDW]) ) / 256) * [MDW]
            double mdw = MaxDigitWidth;
            return NumericUtil.Truncate((256 * fileWidth + NumericUtil.Truncate(128 / mdw)) / 256 * mdw);
        }

        /// <summary>
        /// Converts width in pixel to width in file.
        /// </summary>
        /// <param name="pixels">The width in pixels.</param>
        /// <returns>The width in file.</returns>
        public double PixelsToWidth(double pixels)
        {
            double mdw = MaxDigitWidth;
            return pixels > (mdw + 5) ?
                (pixels - 5) / mdw : 
                pixels / (mdw + 5);
        }
        #endregion
        
        #region PivotCacheAndTable

        internal void RemoveAllPivotCaches()
        {
            if (pivotCaches == null) return;

            int[] allIndexes = pivotCaches.GetIndexes();

            foreach (int index in allIndexes)
                RemovePivotCache(index);
        }

        internal void RemovePivotCache(int cacheIndex)
		{
            bool _removed = false;

            foreach (IWorksheet sheet in Worksheets)
            {
                PivotTablesCollection tables = sheet.PivotTables;
                int i = 0;

                for (; i < tables.Count; i++)
                {
                    IPivotTable pt = tables[i];
                    if (pt.CacheIndex == cacheIndex)
                    {
                        _removed = true;
                        break;
                    }
                }

                if (_removed)
                    break;
            }

            if (_removed)
                return;
            
            pivotCaches.RemoveAt(cacheIndex);
		}
        #endregion

        #endregion

        #region Event handling
        /// <summary>
        /// Occurs when workbook was saved.
        /// </summary>
        public event EventHandler OnFileSaved
        {
            add
            {
                EventHandler eh;
                EventHandler handler;
                do
                {
                    eh = Changed;
                    handler = (EventHandler)Delegate.Combine(eh, value);
                } while (System.Threading.Interlocked.CompareExchange(ref Changed, handler, eh) != eh);

            }
            remove
            {
                EventHandler eh;
                EventHandler handler;
                do
                {
                    eh = Changed;
                    handler = (EventHandler)Delegate.Remove(eh, value);
                } while (System.Threading.Interlocked.CompareExchange(ref Changed, handler, eh) != eh);
            }
        }

        /// <summary>
        /// Occurs when a file is readonly.
        /// </summary>
        public event ReadOnlyFileEventHandler OnReadOnlyFile
        {
            add
            {
                ReadOnlyFileEventHandler eh;
                ReadOnlyFileEventHandler handler;
                do
                {
                    eh = ReadOnlyFileRequested;
                    handler = (ReadOnlyFileEventHandler)Delegate.Combine(eh, value);
                } while (System.Threading.Interlocked.CompareExchange(ref ReadOnlyFileRequested, handler, eh) != eh);
            }
            remove
            {
                ReadOnlyFileEventHandler eh;
                ReadOnlyFileEventHandler handler;
                do
                {
                    eh = ReadOnlyFileRequested;
                    handler = (ReadOnlyFileEventHandler)Delegate.Remove(eh, value);
                } while (System.Threading.Interlocked.CompareExchange(ref ReadOnlyFileRequested, handler, eh) != eh);
            }
        }

        private void RecalculateDigitMetrics(object sender, EventArgs e)
        {
            mFirstCharSize = -1;
            mSecondCharSize = -1;
            mMaxDigitWidth = GetMaxDigitWidth();
            StandardRowHeightInPixels = (int)GetMaxDigitHeight();
        }

        #endregion

        #region Standard row height
        /// <summary>
        /// Gets/sets the height in points of the standard sheet row. 
        /// </summary>
        public double StandardRowHeight
        {
            get
            {

                double height;

                if (mWorksheets.Count > 0)
                    height = mWorksheets[0].DefaultRowHeight;
                else
                {
                    height = GetMaxDigitHeight();
                    height = UnitConverter.ConvertLength(height, MeasureUnits.Point, MeasureUnits.Pixel);
                }

                return height;
            }
            set
            {
                if (value == StandardRowHeight) return;
                for (int i = 0, len = mWorksheets.Count; i < len; i++)
                    mWorksheets[i].DefaultRowHeight = value;
            }
        }

        /// <summary>
        /// Gets/sets the height in pixels of the standard sheet row. 
        /// </summary>
        public int StandardRowHeightInPixels
        {
            get
            {
                return (int)UnitConverter.ConvertLength(StandardRowHeight, MeasureUnits.Point, MeasureUnits.Pixel);
            }
            set
            {
                double height = UnitConverter.ConvertLength(value, MeasureUnits.Point);
                StandardRowHeight = height;
            }
        }
        #endregion
        
        #region Internal

        internal void ThrowNotImplemented()
        {
            throw new Exception();
        }

        internal Workbook2 BuildWorkbookDocument()
        {
            LoadOptions param;

            {
                ExcelVersion firstFormat = sourceExcelVersion;
                sourceExcelVersion = ExcelVersion.Version2010;
                documentCache = null;

                using (MemoryStream memoryStream = new MemoryStream())
                {
                    if (Version != ExcelVersion.Version97to2003)
                        SaveAs(memoryStream, ExcelSaveType.SaveAsXLS, ExcelVersion.Version2010);
                    else
                        SaveAs(memoryStream, ExcelSaveType.SaveAsXLS, ExcelVersion.Version97to2003);

                    memoryStream.Position = 0;

                    if (Version == ExcelVersion.Version97to2003)
                        param = new LoadOptions(FileFormat2.Version97to2003);
                    else
                        param = new LoadOptions(FileFormat2.Version2010);

                    if (!string.IsNullOrEmpty(PasswordToOpen))
                        param.SetPassword(PasswordToOpen);

                    documentCache = new Workbook2(memoryStream, param);
                }

                sourceExcelVersion = firstFormat;
                return documentCache;
            }
        }

        internal Workbook2 GetWorkbookDocument()
        {
            return documentCache;
        }

        internal void ClearWorkbookDocument()
        {
            documentCache = null;
        }
        #endregion

        #region Internal classes
        public partial class WorkbookExcel97Serializator : IWorkbookSerializator
        {
            private string name;
            private const int MaxLength = 15;
            private string text;
            private SerializationContext context;

            internal WorkbookExcel97Serializator(SerializationContext context)
            {
                this.context = context;
            }

            public void Serialize(string fullName, XlsWorkbook book, ExcelSaveType saveType)
            {
                if (fullName == null)
                    throw new ArgumentOutOfRangeException("fullName");

                if (fullName.Length == 0)
                    throw new ArgumentOutOfRangeException("fullName");

                if (book == null)
                    throw new ArgumentNullException(string.Empty);
                
                IEncryptor encryptor = null;

                if (book.mPasswordKind != EncryptionType.None)
                {
                    encryptor = CreateEncryptor(book.mPasswordKind, book);
                }
                RecordArrayList records = new RecordArrayList();
                SerializeSheet(records, saveType, encryptor, book, null, false);
                records.UpdateBiffRecordsOffsets();
                IStreamContainer document = book.AppImplementation.CreateCompoundFile(fullName, STGM.STGM_READWRITE | STGM.STGM_SHARE_EXCLUSIVE | STGM.STGM_CREATE);
                try
                {
                    WriteWorkbookBody(document.RootStorage, false, records, encryptor, book);
                    document.Commit();
                }
                finally
                {
                    if (document != null)
                        document.Dispose();
                }
            }

            public void Serialize(Stream stream, XlsWorkbook book, ExcelSaveType saveType)
            {
                if (stream == null)
                    throw new ArgumentNullException("stream");

                if (book == null)
                    throw new ArgumentNullException(string.Empty);
                
                IEncryptor encryptor = null;

                if (book.mPasswordKind != EncryptionType.None)
                {
                    encryptor = CreateEncryptor(book.mPasswordKind, book);
                }
                RecordArrayList records = new RecordArrayList();
                SerializeSheet(records, saveType, encryptor, book, null, false);
                records.UpdateBiffRecordsOffsets();
                IStreamContainer document = book.AppImplementation.CreateCompoundFile();
                try
                {
                    WriteWorkbookBody(document.RootStorage, false, records, encryptor, book);
                    document.Save(stream);
                }
                finally
                {
                    if (document != null)
                        document.Dispose();
                }
            }


        }
        #endregion
    }
}
