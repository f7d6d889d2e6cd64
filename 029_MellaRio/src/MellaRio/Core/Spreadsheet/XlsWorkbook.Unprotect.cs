using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Collections;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.PivotTables;
using MellaRio.Core.Spreadsheet.Security;

namespace MellaRio.Core.Spreadsheet
{
    public partial class XlsWorkbook : XlsObject, IWorkbook
    {
        #region METHODS

        public void Unprotect(string password)
        {
            if (fPassword == null)
            {
                return;
            }
            if (password == null && fPassword.PasswordHash != 0)
            {
                throw new ArgumentOutOfRangeException("The password is incorrect!");
            }
            if ((ushort)PasswordHasher.ComputePasswordHash(password) == fPassword.PasswordHash)
            {
                fIsWindowProtection = false;
                fIsCellProtection = false;
            }
            else
            {
                throw new ArgumentOutOfRangeException("The password is incorrect!");
            }
            if (this.password == null)
            {
                fPassword.PasswordHash = 0;
                mPasswordKind = EncryptionType.None;
            }
        }

        /// <summary>
        /// Clones self.
        /// </summary>
        /// <returns>Cloned object.</returns>
        public IWorkbook Clone()
        {
            XlsWorkbook result = (XlsWorkbook)MemberwiseClone();

            if (mDataHolder != null)
                result.mDataHolder = mDataHolder.Clone(result);

            result.heapHandle = IntPtr.Zero;
            result.mFonts = mFonts.Clone(result);
            result.mFormats = mFormats.CloneTable(result);
            result.mExtFormats = (RecordWrapper)mExtFormats.Clone(result);
            result.mStyles = (StylesCollection)mStyles.Clone(result);
            result.palette = CopyCustomPalette();

            if (customTableStylesStream != null)
            {
                customTableStylesStream.Position = 0;
                byte[] data = new byte[customTableStylesStream.Length];
                customTableStylesStream.Read(data, 0, data.Length);
                customTableStylesStream.Position = 0;
                result.customTableStylesStream = new MemoryStream(data);
            }

            if (bapy != null)
            {
                bapy.Position = 0;
                byte[] data = new byte[bapy.Length];
                bapy.Read(data, 0, data.Length);
                bapy.Position = 0;
                result.bapy = new MemoryStream(data);
            }

            result.mWorksheets = new MellaRio.Collections.WorksheetsCollection((ExcelObjectFactory)ReservedHandle, result);
            result.charts = new ChartsCollection((ExcelObjectFactory)ReservedHandle, result);
            result.mAddInUdfs = new AddInFunctionsCollection((ExcelObjectFactory)ReservedHandle, result);
            result.externSheet = (ExternSheetRecord)ArrayCloner.CloneObject(externSheet);
            result.mExtBooks = (ExternBookCollection)mExtBooks.Clone(result);
            result.objects = (WorkbookObjectsCollection)objects.Clone(result);
            result.mDictionary = (SSTDictionary)mDictionary.Clone(result);
            result.fCalcProp = (BuiltInStylesSettings)fCalcProp.Clone(result);
            result.fUserInfo = (BuiltInDocumentProperties)fUserInfo.Clone(result);
            result.fDocumentSummary = (CustomDocumentProperties)fDocumentSummary.Clone(result);
            result.fNames = (NameRangeCollection2)fNames.Clone(result);
            result.mShapeData = (XlsWorkbookShapeData)mShapeData.Clone(result);
            result.mSecondaryShapeData = (XlsWorkbookShapeData)mSecondaryShapeData.Clone(result);
            result.pivotCaches = (XlsPivotCachesCollection)ArrayCloner.CloneWithContext(pivotCaches, result);
            result.mWorkBookGroup = (XlsWorksheetCollection)mWorkBookGroup.Clone(result);

            result.mAddInUdfs.CopyFrom(mAddInUdfs);
            result.externSheet = (ExternSheetRecord)ArrayCloner.CloneObject(externSheet);
            result.fWindowOne = (WindowOneRecord)ArrayCloner.CloneObject(fWindowOne);
            result.fPassword = (PasswordRecord)ArrayCloner.CloneObject(fPassword);
            result.externSheetRecord = (ExternSheetRecord2)ArrayCloner.CloneObject(externSheetRecord);
            result.calcRecord = (CalcRecord)ArrayCloner.CloneObject(calcRecord);
            result.fSharingInfo = (FileSharingRecord)ArrayCloner.CloneObject(fSharingInfo);
            result.mNameRecords = ArrayCloner.CloneList<global::NameRecord>(mNameRecords);
            result.mRecords = ArrayCloner.CloneList<BoundSheet2>(mRecords);
            result.mCellValueWriters = new List<IRefreshable>();
            result.mExtendedFormats = ArrayCloner.CloneList<ExtendedFormatRecord>(mExtendedFormats);

            result.activeWorksheet = null;
            result.ActiveSheetIndex = ActiveSheetIndex;
            result.CreateMeasurementGraphics();

            result.formulaUtil = null;
            return result;
        }

        /// <summary>
        /// Sets workbook write protection password.
        /// </summary>
        /// <param name="password">Password to write.</param>
        public void SetWriteProtectionPassword(string password)
        {
            if (password != null && password.Length != 0)
            {
                if (fSharingInfo == null)
                    fSharingInfo = (FileSharingRecord)RecordFactory.CreateRecord(TBIFFRecord.FileSharing);
                PasswordToOpen = password;
                fSharingInfo.PasswordHash = (ushort)PasswordHasher.ComputePasswordHash(password);
                fSharingInfo.UserName = Author;
            }
            else
            {
                if (fSharingInfo != null)
                {
                    fSharingInfo.PasswordHash = 0;
                    fSharingInfo.UserName = null;
                }
            }
        }

        /// <summary>
        /// Creates a copy of the workbook color palette.
        /// </summary>
        private List<Color> CopyCustomPalette()
        {
            return new List<Color>(palette);
        }

        internal Core.Spreadsheet.PivotTables.PivotStyle CreatePivotStyle()
        {
            return new Core.Spreadsheet.PivotTables.PivotStyle(AppImplementation, this, CreateFont());
        }

        internal void RegisterPivotTableStyle(Core.Spreadsheet.PivotTables.PivotTableStyle pivotTableStyle)
        {
            if (DxfCollection == null)
            {
                DxfCollection = new List<CellStyle6>();
            }

            customTableStyles.Add(pivotTableStyle.Name, pivotTableStyle);
            int dxfIndex = DxfCollection.Count;

            foreach (Core.Spreadsheet.PivotTables.PivotStyle pivotStyle in pivotTableStyle.Styles.Values)
            {
                CellStyle6 dxf = new CellStyle6();
                dxf.Borders(pivotStyle.Borders);
                dxf.Fill(pivotStyle.Fill);
                dxf.Font(pivotStyle.Font.Wrapped);
                DxfCollection.Add(dxf);
                pivotStyle.DxfId = dxfIndex;
                dxfIndex++;
            }
        }

        private void WriteToStream(Stream stream, ExcelSaveType saveType)
        {
            if (mDataHolder == null)
                mDataHolder = new WorkbookDataHolder(this);
            mDataHolder.Save(stream, saveType);
        }

        private IWorkbookSerializator GetSerializator(ExcelVersion version, SerializationContext context)
        {
            // on the save path: the step run before saving when the extern sheet has more entries than one EXTERNSHEET record holds (1370) is held nowhere
#if MELLARIO_UNSETTLED_EXPANDSTYLES
            if (externSheet.EntryCount() > 1370)
                ExpandStyles();
#endif

            switch (version)
            {
                case ExcelVersion.Version97to2003:
                    return new WorkbookExcel97Serializator(context);
                case ExcelVersion.Version2007:
                case ExcelVersion.Version2010:
                case ExcelVersion.Version2013:
                case ExcelVersion.Version2016:
                    if (mDataHolder == null)
                        mDataHolder = new WorkbookDataHolder(this, version);
                    else if (mDataHolder.Version != version)
                        mDataHolder.Version = version;
                    return mDataHolder;
                default: throw new ArgumentOutOfRangeException("version");
            }
        }

        // The built-in styles every file keeps (their DEF_DEFAULT_STYLES numbers: Normal, Comma, Comma [0], Currency,
        // Currency [0], Percent) and the XF each has in the file format's default XF table (0, then 16-20; XF 15 is
        // the default cell format).
        private static readonly int[] defaultStyleIndexes = new int[] { 0, 3, 6, 4, 7, 5 };
        private static readonly int[] builtInStyleXfIndexes = new int[] { 0, 16, 17, 18, 19, 20 };

        /// <summary>
        /// Rebuilds the extended formats when the default format is not the standard one.
        /// </summary>
        private void ReindexStyles()
        {
            if (HasCustomDefaultXF())
            {
                List<int> styles = CollectDefaultStyleIndexes();
                int[] XfMaps = AddMissingStyles(styles);
                UpdateCellXfs(XfMaps);
            }
        }

        // Points every cell, row and column format of the worksheets at the format's new place after the
        // extended formats were rebuilt (old XF index -> new, as AddMissingStyles returns it).
        private void UpdateCellXfs(int[] xfMap)
        {
            for (int i = 0; i < mWorksheets.Count; i++)
            {
                XlsWorksheet sheet = mWorksheets[i] as XlsWorksheet;
                if (sheet == null)
                    continue;
                sheet.CellRecords.Table.RemapIndexes(xfMap);
                ColumnInfoRecord[] columns = sheet.ColumnInformation;
                for (int column = 0; column < columns.Length; column++)
                {
                    ColumnInfoRecord info = columns[column];
                    if (info != null && info.GetFormatIndex() < xfMap.Length && xfMap[info.GetFormatIndex()] >= 0)
                        info.SetFormatIndex((ushort)xfMap[info.GetFormatIndex()]);
                }
            }
        }

        /// <summary>
        /// Collects the extended format indexes of the default styles.
        /// </summary>
        /// <returns>Extended format indexes, -1 for missing styles.</returns>
        private List<int> CollectDefaultStyleIndexes()
        {
            List<int> styleIndex = new List<int>();

            for (int i = 0; i < defaultStyleIndexes.Length; i++)
            {
                int index = defaultStyleIndexes[i];
                string style = XlsStyle.DEF_DEFAULT_STYLES[index];
                XlsStyle xlsStyle;
                if (mStyles.Contains(style))
                {
                    xlsStyle = (XlsStyle)mStyles[style];
                }
                else
                {
                    xlsStyle = null;
                }

                int xfIndex;
                if (xlsStyle == null)
                    xfIndex = -1;
                else
                    xfIndex = xlsStyle.ExtendedFormatIndex;

                styleIndex.Add(xfIndex);
            }
            return styleIndex;
        }

        private bool HasCustomDefaultXF()
        {
            return DefaultXFIndex != 15;
        }

        /// <summary>
        /// Rebuilds the extended format collection and returns the map from old to new indexes.
        /// </summary>
        private int[] AddMissingStyles(List<int> styleIndexes)
        {
            if (styleIndexes == null)
            {
                throw new ArgumentNullException("styleIndexes");
            }

            int count = mExtFormats.Count;
            int[] indexMap = new int[count];
            for (int i = 0; i < count; i++)
            {
                indexMap[i] = -1;
            }

            List<int> fontIndexes = BuildFontIndexes();
            int maxFontIndex = mFonts.Count - 1;
            XfRecordCollection oldFormats = mExtFormats;
            mExtFormats = new XfRecordCollection(AppImplementation, this);
            InsertDefaultExtFormats();

            for (int i = 0; i < styleIndexes.Count; i++)
            {
                int oldIndex = styleIndexes[i];
                if (oldIndex >= 0)
                {
                    int newIndex = builtInStyleXfIndexes[i];
                    indexMap[oldIndex] = newIndex;
                    mExtFormats.ReplaceAt(newIndex, oldFormats.GetAt(oldIndex));
                }
            }

            for (int i = 1; i < oldFormats.Count; i++)
            {
                ExtendedFormat2 format = oldFormats.GetAt(i);
                ApplyStyleIndexes(format, fontIndexes);
                format.SetFormatIndex(Math.Min(format.GetFormatIndex(), maxFontIndex));
                if (!format.IsExtendedFormatShared() && indexMap[i] < 0 && format.GetFillPattern() == ExcelPatternType.Gradient)
                {
                    format.SetFillPattern(ExcelPatternType.Solid);
                    ExcelColors color = format.GetFillGradient().BackColorObject.ResolveKnownColor(this);
                    format.GetForegroundOColor().SetKnownColor(color);
                }
                format = mExtFormats.AddEntry(format);
                indexMap[i] = format.GetExtendedIndex();
            }

            for (int i = 1; i < oldFormats.Count; i++)
            {
                ExtendedFormat2 format = oldFormats.GetAt(i);
                if (format.IsExtendedFormatShared() && format.GetExtendedIndex() != defaultXfIndex)
                {
                    format.SetRecordXfIndex(indexMap[format.GetRecordXfIndex()]);
                    format = mExtFormats.AttachItem(format);
                    indexMap[i] = format.GetExtendedIndex();
                }
            }

            mExtFormats.ReplaceAt(15, oldFormats.GetAt(DefaultXFIndex));
            indexMap[defaultXfIndex] = 15;
            defaultXfIndex = 15;
            return indexMap;
        }

        private void ApplyStyleIndexes(ExtendedFormat2 xfRecord, List<int> fontIndexes)
        {
            xfRecord.GetForegroundOColor().NormalizeToBook(this);
            xfRecord.GetBackgroundOColor().NormalizeToBook(this);
            xfRecord.GetTopBorderColor().NormalizeToBook(this);
            xfRecord.GetBottomBorderColor().NormalizeToBook(this);
            xfRecord.GetLeftBorderColor().NormalizeToBook(this);
            xfRecord.GetRightBorderColor().NormalizeToBook(this);
            xfRecord.GetDiagonalBorderColor().NormalizeToBook(this);
            int formatIndex = xfRecord.GetFormatIndex();
            xfRecord.SetFormatIndex(fontIndexes[formatIndex]);
        }

        /// <summary>
        /// Rebuilds the font collection and returns the map from old to new font indexes.
        /// </summary>
        private List<int> BuildFontIndexes()
        {
            int count = mFonts.Count;
            XlsFontsCollection newFonts = new XlsFontsCollection((ExcelObjectFactory)AppImplementation, this);
            List<int> fontIndexes = new List<int>(count);

            for (int i = 0; i < count; i++)
            {
                XlsFont font = (XlsFont)mFonts[i];
                OColor color = font.OColor;
                color.NormalizeToBook(this);
                font = (XlsFont)newFonts.Add(font);
                fontIndexes.Add(font.Index);
            }

            count = newFonts.Count;
            if (count < 5)
            {
                XlsFont filler = (XlsFont)newFonts[0];
                for (int i = count; i <= 5; i++)
                {
                    filler = filler.Clone();
                    newFonts.ForceAdd(filler);
                }
            }

            mFonts = newFonts;
            return fontIndexes;
        }

        /// <summary>
        /// Checks whether the text follows an opening quote in the stream.
        /// </summary>
        /// <returns>false when the text is found after an odd number of quotes, otherwise true.</returns>
        private bool ContainsUnquotedText(Stream stream, Encoding encoding, string text)
        {
            StreamReader reader = new StreamReader(stream, encoding);
            string content = reader.ReadToEnd();
            int position = 0;
            int quoteCount = 0;
            int next = 1;
            bool result = true;
            int textLength = text.Length;
            int contentLength = content.Length;

            while (result && next != 0 && position < contentLength)
            {
                position = content.IndexOf('"', position);
                position++;
                next = position;
                quoteCount++;
                if (position + textLength <= contentLength
                    && content.Substring(position, textLength) == text
                    && quoteCount % 2 != 0)
                {
                    result = false;
                }
            }

            stream.Position = 0;
            return result;
        }

        [CLSCompliant(false)]
        internal void SaveAsExcel97(RecordArrayList records, XlsWorksheet sheet)
        {
            WorkbookExcel97Serializator serializator = new WorkbookExcel97Serializator(null);
            serializator.SerializeSheet(records, ExcelSaveType.SaveAsXLS, null, this, sheet, true);
        }

        /// <summary>
        /// Sets active Worksheet by XlsWorksheetBase.
        /// </summary>
        /// <param name="sheet">XlsWorksheetBase instance.</param>
        public void SetActiveWorksheet(XlsWorksheetBase sheet)
        {
            activeWorksheet = sheet;
            int index = sheet.RealIndex;
            WindowOneRecord window = WindowOne;
            window.ActiveTabIndex = (ushort)index;
            if (window.FirstVisibleTabIndex > (ushort)index)
            {
                window.FirstVisibleTabIndex = (ushort)index;
            }
        }

        /// <summary>
        /// Check contains specified font style in this workbook
        /// </summary>
        /// <param name="font">Font to check</param>
        /// <returns>true is contains otherwise false</returns>
        public bool ContainsFont(XlsFont font)
        {
            return mFonts.Contains(font);
        }

        /// <summary>
        /// Updates named range indexes
        /// </summary>
        /// <param name="newIndex">New indexes</param>
        public void UpdateNamedRangeIndexes(int[] newIndex)
        {
            if (newIndex == null)
            {
                throw new ArgumentNullException("newIndex");
            }

            for (int index = 0; index < mWorksheets.Count; index++)
            {
                mWorksheets[index].UpdateNamedRangeIndexes(newIndex);
            }
        }

        /// <summary>
        /// Updates named range indexes.
        /// </summary>
        /// <param name="dicNewIndex">Dictionary with new indexes.</param>
        public void UpdateNamedRangeIndexes(IDictionary<int, int> dicNewIndex)
        {
            if (dicNewIndex == null)
            {
                throw new ArgumentNullException("dicNewIndex");
            }

            for (int index = 0; index < mWorksheets.Count; index++)
            {
                mWorksheets[index].UpdateNamedRangeIndexes(dicNewIndex);
            }
        }

        /// <summary>
        /// Sets changed flag.
        /// </summary>
        public void SetChanged()
        {
            Saved = false;
        }

        /// <summary>
        /// Updates string indexes.
        /// </summary>
        public void UpdateStringIndexes(List<int> arrNewIndexes)
        {
            if (arrNewIndexes == null)
            {
                throw new ArgumentNullException("arrNewIndexes");
            }

            mWorksheets.UpdateStringIndexes(arrNewIndexes);
        }

        #endregion
    }
}
