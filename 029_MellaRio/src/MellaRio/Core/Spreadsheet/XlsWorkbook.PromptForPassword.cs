#region Namespaces

using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

#endregion

namespace MellaRio.Core.Spreadsheet
{
    public partial class XlsWorkbook : XlsObject, IWorkbook
    {
        private void PromptForPassword(ref string userPassword, ref MellaRio.Core.Spreadsheet.Security.IDecryptor decryptor, EncryptionInfo encryptionInfo)
        {
            int messageId = 8;
            if (!string.IsNullOrEmpty(userPassword))
            {
                return;
            }
            if (!InitializeDecryptor(ref decryptor, encryptionInfo))
            {
                PasswordRequiredEventArgs args = new PasswordRequiredEventArgs();
                if (((AppHost)AppImplementation).RaisePasswordRequired(this, args))
                {
                    userPassword = args.NewPassword;
                }
                else
                {
                    args = null;
                }
                if (args == null || args.StopParsing || userPassword == null)
                {
                    throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", messageId));
                }
            }
        }

        private bool InitializeDecryptor(ref MellaRio.Core.Spreadsheet.Security.IDecryptor decryptor, EncryptionInfo encryptionInfo)
        {
            decryptor = new StandardEncryptor();
            byte[] salt = encryptionInfo.hid();
            mEncryptPassword = salt;
            byte[] verifier = encryptionInfo.hie();
            byte[] verifierHash = encryptionInfo.hif();
            if (!decryptor.SetDecryptionInfo(salt, verifier, verifierHash, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9)))
            {
                decryptor = null;
            }
            return decryptor != null;
        }

        private IEncryptor CreateEncryptor()
        {
            if (mPasswordKind != EncryptionType.Standard)
            {
                throw new System.NotSupportedException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
            }
            IEncryptor encryptor = null;
            encryptor = new StandardEncryptor();
            if (mEncryptPassword != null)
            {
                encryptor.SetEncryptionInfo(mEncryptPassword, password);
                return encryptor;
            }
            Guid salt = Guid.NewGuid();
            mEncryptPassword = salt.ToByteArray();
            encryptor.SetEncryptionInfo(mEncryptPassword, password);
            return encryptor;
        }

        // The strings of the file's SST record, in its order (a cell's LABELSST index is its place there); the
        // cells read later count their uses. A string the table holds twice maps to its first copy (IndexMap).
        private void SetSharedStringTable(SstRecord table, ExcelParseOptions options)
        {
            object[] strings = table.Strings;
            for (int i = 0; i < strings.Length; i++)
            {
                int index = mDictionary.AddIncrease(strings[i], false);
                if (index != i)
                    mDictionary.IndexMap[i] = index;
            }
        }

        internal void InitializeStyles(bool createDefaults, List<StyleRecord2> styleRecords, Dictionary<int, int> formatIndexes)
        {
            MergeExtFormats(createDefaults, styleRecords);
            mFormats.InitializeRecords();
            if (createDefaults)
            {
                InitializeFonts();
                InsertDefaultExtFormats();
                InsertDefaultStyles();
                MapNamedStyles(formatIndexes);
            }
            else
            {
                AddMissingStyles(styleRecords);
                InsertDefaultExtFormats();
                AddDefaultStyles(styleRecords);
            }
        }

        private void MergeExtFormats(bool createDefaults, List<StyleRecord2> styleRecords)
        {
            if (createDefaults)
            {
                return;
            }
            int count = mExtendedFormats.Count;
            for (int index = 0; index < count; index++)
            {
                ExtendedFormatRecord record = mExtendedFormats[index];
                int parentIndex = record.ParentIndex;
                if (parentIndex != MaxXFCount)
                {
                    ExtendedFormatRecord parent = mExtendedFormats[parentIndex];
                    if (!record.FontUsed && record.FontIndex != parent.FontIndex)
                    {
                        record.FontUsed = true;
                    }
                    if (!record.AlignmentUsed && record.HorizontalAlignment != parent.HorizontalAlignment)
                    {
                        record.AlignmentUsed = true;
                    }
                    if (!record.NumberFormatUsed && record.FormatIndex != parent.FormatIndex)
                    {
                        record.NumberFormatUsed = true;
                    }
                    if (!record.BorderUsed &&
                        (record.LeftBorderStyle != parent.LeftBorderStyle ||
                         record.RightBorderStyle != parent.RightBorderStyle ||
                         record.TopBorderStyle != parent.TopBorderStyle ||
                         record.BottomBorderStyle != parent.BottomBorderStyle))
                    {
                        record.BorderUsed = true;
                    }
                }
                ExtendedFormat2 format = new ExtendedFormat2(ReservedHandle, this, record, true);
                InnerExtFormats.AddEntry(format);
            }
            for (int index = 0; index < count; index++)
            {
                InnerExtFormats.GetAt(index).SyncColorsToRecord();
            }
        }

        private void ParseAllAutoFilters()
        {
            for (int index = 0, count = mWorksheets.Count; index < count; index++)
            {
                XlsWorksheet worksheet = mWorksheets[index];
                worksheet.ParseAutoFilters();
            }
        }

        private void ParseWorkbook(BiffRecordReader2 reader, ExcelParseOptions options, int firstSheet, int lastSheet, Dictionary<int, int> formatIndexes, MellaRio.Core.Spreadsheet.Security.IDecryptor decryptor)
        {
            ParseSheetRecords(reader, options, firstSheet, lastSheet, formatIndexes, decryptor);
            ParseAllAutoFilters();
            ApplyCalcSettings();
            ClearExternalLinks();
        }

        private void ParseSheetRecords(BiffRecordReader2 reader, ExcelParseOptions options, int firstSheet, int lastSheet, Dictionary<int, int> formatIndexes, MellaRio.Core.Spreadsheet.Security.IDecryptor decryptor)
        {
            long streamLength = reader.BaseStream.Length;
            int sheetIndex = -1;
            if (lastSheet == -1)
            {
                lastSheet = int.MaxValue;
            }
            BofRecord bof = null;
            int sheetCount = mRecords.Count;
            objects.EnsureCapacity(sheetCount);
            mWorksheets.EnsureCapacity(sheetCount);
            do
            {
                if (!reader.IsAtEnd)
                {
                    MellaRio.Core.Parser.Biff_Records.BiffRecordRaw record = reader.PeekRecord();
                    if (record.TypeCode != MellaRio.Core.Parser.Biff_Records.TBIFFRecord.BOF)
                    {
                        throw new TableParseException();
                    }
                    bof = (BofRecord)record;
                }
                sheetIndex++;
                bool skipParsing = sheetIndex < firstSheet || sheetIndex > lastSheet;
                BoundSheet2 boundSheet = mRecords[sheetIndex];
                ITabSheet sheet = null;
                BofRecord.TType sheetType = bof.ahhy();
                if (sheetType == BofRecord.TType.TYPE_WORKSHEET)
                {
                    IWorksheet worksheet = mWorksheets.Add(reader, options, skipParsing, formatIndexes, decryptor);
                    sheet = worksheet;
                    ((XlsWorksheet)worksheet).Type = (ExcelSheetType)boundSheet.SheetType;
                }
                else if (sheetType == BofRecord.TType.TYPE_CHART)
                {
                    IChart chart = charts.CreateChartFromRecord(reader, options, skipParsing, formatIndexes, decryptor);
                    sheet = chart as ITabSheet;
                }
                else
                {
                    XlsWorksheet otherSheet = ((AppHost)AppImplementation).CreateWorksheet(this, reader, options, skipParsing, formatIndexes, decryptor);
                    otherSheet.Type = (ExcelSheetType)boundSheet.SheetType;
                    sheet = otherSheet;
                    if (otherSheet.Type == 0)
                    {
                        mWorksheets.Add(otherSheet);
                    }
                    else
                    {
                        objects.AddInOrder(otherSheet);
                    }
                }
                sheet.Name = boundSheet.Name;
                sheet.Visibility = boundSheet.Visibility;
                ((AppHost)AppImplementation).RaiseProgress(reader.BaseStream.Position, streamLength);
            }
            while (!reader.IsAtEnd && sheetIndex < mRecords.Count - 1);
        }

        private void ApplyCalcSettings()
        {
            fNames.NotifyRecordsChanged();
        }

        private void ClearExternalLinks()
        {
            if (fLoading)
            {
                return;
            }
            for (int index = 0, count = mCellValueWriters.Count; index < count; index++)
            {
                IRefreshable link = mCellValueWriters[index];
                link.Refresh();
            }
            mCellValueWriters.Clear();
        }

        private void AddMissingStyles(List<StyleRecord2> styleRecords)
        {
            int nameId = 19;
            int count = styleRecords.Count;
            for (int index = 0; index < count; index++)
            {
                StyleRecord2 styleRecord = styleRecords[index];
                int xfIndex = styleRecord.GetXfIndex();
                ExtendedFormat2 format = InnerExtFormats.GetAt(xfIndex);
                if (format.IsExtendedFormatShared())
                {
                    ExtendedFormat2 clone = (ExtendedFormat2)format.CloneSelf();
                    clone.SetRecordXfIndex(MaxXFCount);
                    clone.GetFormatRecord().XfType = ExtendedFormatRecord.TXFType.XF_CELL;
                    clone = InnerExtFormats.AddEntry(clone);
                    format.SetRecordXfIndex(clone.GetExtendedIndex());
                    styleRecord.SetXfIndex((ushort)clone.GetExtendedIndex());
                }
                if (styleRecord.GetIsBuiltIn())
                {
                    XlsStyle builtInStyle = ((AppHost)AppImplementation).CreateStyle(this, styleRecord);
                    if (!mStyles.Contains(builtInStyle.Name))
                    {
                        mStyles.Add(builtInStyle, true);
                    }
                    continue;
                }
                if (styleRecord.GetStyleName() == null || styleRecord.GetStyleName().Length == 0)
                {
                    styleRecord.SetStyleName(MellaRio.Core.Spreadsheet.Collections.CollectionExtended<XlsWorksheet>.GenerateDefaultName((System.Collections.ICollection)styleRecords, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", nameId)));
                }
                mStyles.Add(styleRecord);
            }
        }

        private StyleRecord2 FindStyleRecord(List<StyleRecord2> styleRecords, int xfIndex, out int position)
        {
            position = -1;
            int index = 0;
            int count = styleRecords.Count;
            while (index < count)
            {
                StyleRecord2 styleRecord = styleRecords[index];
                if (styleRecord.GetXfIndex() != xfIndex)
                {
                    index++;
                    continue;
                }
                position = index;
                return styleRecord;
            }
            StyleRecord2[] defaultRecords = CreateDefaultStyleRecords();
            int defaultIndex = 0;
            int defaultCount = defaultRecords.Length;
            while (defaultIndex < defaultCount)
            {
                StyleRecord2 defaultRecord = defaultRecords[defaultIndex];
                if (defaultRecord.GetXfIndex() != xfIndex)
                {
                    defaultIndex++;
                    continue;
                }
                position = -defaultIndex - 1;
                return defaultRecord;
            }
            return null;
        }

        private StyleRecord2[] CreateDefaultStyleRecords()
        {
            List<StyleRecord2> records = new List<StyleRecord2>(7);
            StyleRecord2 record = (StyleRecord2)RecordFactory.CreateRecord(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.Style);
            record.SetXfIndex(16);
            record.SetNameLength(3);
            records.Add(record);
            record = (StyleRecord2)RecordFactory.CreateRecord(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.Style);
            record.SetXfIndex(17);
            record.SetNameLength(6);
            records.Add(record);
            record = (StyleRecord2)RecordFactory.CreateRecord(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.Style);
            record.SetXfIndex(18);
            record.SetNameLength(4);
            records.Add(record);
            record = (StyleRecord2)RecordFactory.CreateRecord(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.Style);
            record.SetXfIndex(19);
            record.SetNameLength(7);
            records.Add(record);
            record = (StyleRecord2)RecordFactory.CreateRecord(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.Style);
            records.Add(record);
            record = (StyleRecord2)RecordFactory.CreateRecord(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.Style);
            record.SetXfIndex(20);
            record.SetNameLength(5);
            records.Add(record);
            return records.ToArray();
        }

        private void MapNamedStyles(Dictionary<int, int> formatIndexes)
        {
            int styleNameId = 2;
            using (IEnumerator<KeyValuePair<int, CellNumberFormat>> enumerator = mFormats.GetEntryEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    KeyValuePair<int, CellNumberFormat> entry = enumerator.Current;
                    int key = entry.Key;
                    string styleName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", styleNameId) + key;
                    if (!mStyles.Contains(styleName))
                    {
                        XlsStyle style = (XlsStyle)mStyles.Add(styleName, (object)MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", styleNameId));
                        style.NumberFormat = entry.Value.FormatString();
                        ExtendedFormat2 format = style.Wrapped;
                        format = format.GetOwnFormat();
                        int extendedIndex = format.GetExtendedIndex();
                        formatIndexes.Add(key, extendedIndex);
                    }
                }
            }
        }

        private void LoadPackage(IStringList storage)
        {
            try
            {
#if MELLARIO_NATIVE_STORAGE
                OleCompoundFile compoundFile = storage as OleCompoundFile;
                if (compoundFile == null)
                {
                    LoadDocumentProperties(storage);
                    return;
                }
                ReleaseOleStorage(compoundFile);
#else
                LoadDocumentProperties(storage);
#endif
            }
            catch (Exception)
            {
            }
        }

#if MELLARIO_NATIVE_STORAGE
        private void ReleaseOleStorage(OleCompoundFile compoundFile)
        {
            IStorageRoot storageRoot;
            if (NativeStorageApi.gtu(compoundFile.gsb(), 0u, out storageRoot) != 0)
            {
                return;
            }
            fUserInfo.ri(storageRoot);
            fDocumentSummary.WriteCustomPropertyList(storageRoot);
            Marshal.FinalReleaseComObject(storageRoot);
        }
#endif

        private void LoadDocumentProperties(IStringList storage)
        {
            int streamNameId = 11;
            if (storage.ContainsStream(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", streamNameId)))
            {
                using (Stream stream = storage.OpenStream(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", streamNameId)))
                {
                    PropertySetStream properties = new PropertySetStream(stream);
                    fUserInfo.Parse(properties);
                }
            }
            if (storage.ContainsStream(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", streamNameId)))
            {
                using (Stream stream = storage.OpenStream(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", streamNameId)))
                {
                    PropertySetStream properties = new PropertySetStream(stream);
                    fUserInfo.Parse(properties);
                    fDocumentSummary.ReadProperties(properties);
                }
            }
        }
    }
}
