namespace MellaRio.Core.Spreadsheet
{
    using MellaRio.Core.Interfaces;
    using MellaRio.Core.Parser.Biff_Records;
    using MellaRio.Core.Spreadsheet.Charts;
    using MellaRio.Core.Spreadsheet.Collections;
    using MellaRio.Core.Spreadsheet.PivotTables;
    using MellaRio.Core.Spreadsheet.Security;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Runtime.InteropServices;

    public partial class XlsWorkbook
    {
        public partial class WorkbookExcel97Serializator : IWorkbookSerializator
        {
            private void WritePivotCaches(RecordArrayList records, XlsWorkbook book)
            {
                if (records == null)
                {
                    throw new ArgumentNullException("");
                }
                if (book == null)
                {
                    throw new ArgumentNullException("");
                }
                if (book.pivotCaches == null)
                {
                    return;
                }
                using (List<int>.Enumerator enumerator = book.pivotCaches.Order.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        int index = enumerator.Current;
                        RecordSequence info = book.pivotCaches[index].Info;
                        if (info != null)
                        {
                            info.AppendTo(records);
                        }
                    }
                }
            }

            private void WriteDrawingRecords(RecordArrayList records, XlsWorkbook book)
            {
                if (records == null)
                {
                    throw new ArgumentNullException("");
                }
                if (book.mSecondaryShapeData != null)
                {
                    book.mSecondaryShapeData.SerializeRecordData(records, TBIFFRecord.HeaderFooterImage, null);
                }
                if ((book.mShapeData != null) && ((book.AppImplementation.SkipExtRecords() & SkipExtRecordsType.Drawings) != SkipExtRecordsType.Drawings))
                {
                    book.mShapeData.SerializeRecordData(records, TBIFFRecord.MSODrawingGroup, this.context);
                }
            }

            private IEncryptor CreateEncryptor(EncryptionType encryptionType, XlsWorkbook book)
            {
                if (encryptionType != EncryptionType.Standard)
                {
                    throw new NotSupportedException("");
                }
                StandardEncryptor encryptor = new StandardEncryptor();
                if (book.mEncryptPassword == null)
                {
                    Guid guid = Guid.NewGuid();
                    book.mEncryptPassword = guid.ToByteArray();
                }
                string password = book.password ?? "";
                if (password.Length > 15)
                {
                    throw new ArgumentOutOfRangeException("", "");
                }
                encryptor.SetEncryptionInfo(book.mEncryptPassword, password);
                return encryptor;
            }

            private BoundSheet2 CreateBoundSheet(ITabSheet sheet)
            {
                BoundSheet2 record = (BoundSheet2)RecordFactory.CreateRecord(TBIFFRecord.BoundSheet);
                record.SetName(sheet.Name);
                if (sheet is IWorksheet)
                {
                    this.FillBoundSheet(record, (XlsWorksheet)sheet);
                }
                else
                {
                    if (!(sheet is IChart))
                    {
                        throw new ArgumentOutOfRangeException("");
                    }
                    this.FillBoundSheet(record, (XlsChart)sheet);
                }
                return record;
            }

            // A sheet's BOUNDSHEET fields: its BOF record (the record writes that record's stream position, set
            // when the record list's offsets are updated, so the sheet keeps and writes this same BOF), its
            // visibility and the file's sheet type number (0 worksheet or dialog sheet, 1 macro sheet, 2 chart).
            private void FillBoundSheet(BoundSheet2 record, XlsWorksheet sheet)
            {
                if (sheet.m_bof == null)
                    sheet.m_bof = new BofRecord();
                record.Bof = sheet.m_bof;
                record.Visibility = sheet.Visibility;
                bool macroSheet = sheet.Type == ExcelSheetType.Excel4MacroSheet || sheet.Type == ExcelSheetType.Excel4IntlMacroSheet;
                record.SheetType = macroSheet ? 1 : 0;
            }

            private void FillBoundSheet(BoundSheet2 record, XlsChart chart)
            {
                if (chart.m_bof == null)
                    chart.m_bof = new BofRecord();
                record.Bof = chart.m_bof;
                record.Visibility = chart.Visibility;
                record.SheetType = 2;
            }

            private void WriteWorkbookBody(IStringList storage, bool disposeStorage, RecordArrayList records, IEncryptor encryptor, XlsWorkbook book)
            {
                int index;
                int count;
                bool propertiesWritten;
#if MELLARIO_NATIVE_STORAGE
                OleCompoundFile compoundFile;
#endif
                XlsWorksheet worksheet;
                StorageStream workbookStream;
                if (storage == null)
                {
                    throw new ArgumentNullException("");
                }
                if ((book.CalculationOptions.CalculationMode == ExcelCalculationMode.Auto) || (book.CalculationOptions.CalculationMode == ExcelCalculationMode.AutoNoTable))
                {
                    index = 0;
                    count = book.Worksheets.Count;
                    while (index < count)
                    {
                        worksheet = book.Worksheets[index] as XlsWorksheet;
                        worksheet.CellRecords.Table.FlushCells();
                        index++;
                    }
                }
                try
                {
                    workbookStream = storage.CreateStream(WorkbookStreamName);
                    using (BiffStreamWriter writer = new BiffStreamWriter(workbookStream, true))
                    {
                        writer.WriteRecordList(records, encryptor);
                    }
                    this.WritePivotCacheStreams(storage, book, encryptor);
                    this.WriteStorageEntries(storage, book);
                    propertiesWritten = false;
#if MELLARIO_NATIVE_STORAGE
                    compoundFile = storage as OleCompoundFile;
                    if (compoundFile != null)
                    {
                        this.WriteSummaryInformation(book, compoundFile);
                        propertiesWritten = true;
                        if (book.preservedStreamData != null)
                        {
                            StorageStream stream = storage.CreateStream("PIVOTVIEW");
                            book.preservedStreamData.Position = 0L;
                            stream.Position = 0L;
                            UtilityMethods.CopyStream(book.preservedStreamData, stream);
                            stream.Flush();
                            stream.Close();
                        }
                    }
#endif
                    if (!propertiesWritten)
                    {
                        this.WriteDocumentProperties(book, storage);
                    }
                }
                finally
                {
                    storage.Commit();
                    if (disposeStorage)
                    {
                        storage.Dispose();
                    }
                }
            }

#if MELLARIO_NATIVE_STORAGE
            private void WriteSummaryInformation(XlsWorkbook book, OleCompoundFile compoundFile)
            {
                IStorageRoot nativeStorage;
                int result;
                if ((book.AppImplementation.SkipExtRecords() & SkipExtRecordsType.SummaryInfo) != SkipExtRecordsType.SummaryInfo)
                {
                    nativeStorage = null;
                    result = NativeStorageApi.OpenStorage(compoundFile.GetNativeHandle(), 0u, out nativeStorage);
                    if (result == 0)
                    {
                        book.fUserInfo.Serialize(nativeStorage);
                        book.fDocumentSummary.WriteProperties(nativeStorage);
                        Marshal.FinalReleaseComObject(nativeStorage);
                    }
                    else
                    {
                        throw new ExternalException("", result);
                    }
                }
            }
#endif

            private void WriteDocumentProperties(XlsWorkbook book, IStringList storage)
            {
                PropertySetStream summaryTable;
                PropertySet summarySection;
                PropertySetStream documentSummaryTable;
                PropertySet documentSummarySection;
                PropertySet customSection;
                Stream stream;
                summaryTable = new PropertySetStream();
                summarySection = new PropertySet(XlsBuiltInDocumentProperties.SummaryInfoFormatId, -1);
                summaryTable.Records.Add(summarySection);
                documentSummaryTable = new PropertySetStream();
                documentSummarySection = new PropertySet(XlsBuiltInDocumentProperties.DocumentSummaryInfoFormatId, -1);
                customSection = new PropertySet(global::CustomDocumentProperties.FormatId, -1);
                documentSummaryTable.Records.Add(documentSummarySection);
                documentSummaryTable.Records.Add(customSection);
                book.fUserInfo.Serialize(summarySection, documentSummarySection);
                book.fDocumentSummary.WriteProperties(customSection);
                if (storage.ContainsStream(""))
                {
                    storage.Delete("");
                }
                stream = storage.CreateStream("");
                stream.Position = 0L;
                summaryTable.Save(stream);
                stream.Close();
                if (storage.ContainsStream(""))
                {
                    storage.Delete("");
                }
                stream = storage.CreateStream("");
                stream.Position = 0L;
                documentSummaryTable.Save(stream);
                stream.Close();
            }

            private void WritePivotCacheStreams(IStringList storage, XlsWorkbook book, IEncryptor encryptor)
            {
                XlsPivotCachesCollection caches = book.PivotCaches;
                IStringList cacheStorage;
                if ((caches != null) && (caches.Count > 0))
                {
                    cacheStorage = storage.OpenStorage("");
                    try
                    {
                        foreach (XlsPivotCache cache in caches)
                        {
                            string streamName = cache.StreamId.ToString("");
                            using (StorageStream stream = cacheStorage.CreateStream(streamName))
                            {
                                cache.SaveCacheStream(stream, encryptor);
                            }
                        }
                    }
                    finally
                    {
                        if (cacheStorage != null)
                        {
                            cacheStorage.Dispose();
                        }
                    }
                }
            }

            private void WriteStorageEntries(IStringList storage, XlsWorkbook book)
            {
                IStringList entries;
                if (storage == null)
                {
                    throw new ArgumentNullException("");
                }
                if (book == null)
                {
                    throw new ArgumentNullException("");
                }
                if (book.pageSetupRecord != null)
                {
                    entries = book.pageSetupRecord.RootStorage;
                    this.CopyNamedStreams(storage, entries);
                    this.CopyStorages(storage, entries);
                }
            }

            private void CopyNamedStreams(IStringList target, IStringList source)
            {
                string[] names;
                IStringList entry;
                if (target == null)
                {
                    throw new ArgumentNullException("");
                }
                if (source == null)
                {
                    throw new ArgumentNullException("");
                }
                names = source.StorageNames;
                for (int i = 0; i < names.Length; i++)
                {
                    if (names[i] != "")
                    {
                        entry = source.OpenStorage(names[i]);
                        try
                        {
                            target.CopyTo(entry);
                        }
                        finally
                        {
                            if (entry != null)
                            {
                                entry.Dispose();
                            }
                        }
                    }
                }
            }

            // The .xls record list: the workbook globals substream (BOF, WINDOW1, the fonts, number formats,
            // extended formats and styles, the defined names, a BOUNDSHEET per sheet in tab order, the shared
            // strings, EOF), then each sheet's substream, whose BOF the BOUNDSHEET points at. With a sheet given
            // only that worksheet is written after the globals (the clipboard copy of one sheet). Not written: the
            // extern books/EXTERNSHEET (XlsExternBookCollection has no record writer), EXTSST (ExtSstRecord is
            // not a record of the list yet) and FILEPASS (no writer for it: an encryptor is not used here).
            internal void SerializeSheet(RecordArrayList records, ExcelSaveType saveType, IEncryptor encryptor, XlsWorkbook book, XlsWorksheet sheet, bool singleSheet)
            {
                if (records == null)
                    throw new ArgumentNullException("records");
                if (book == null)
                    throw new ArgumentNullException("book");
                BofRecord bof = (BofRecord)RecordFactory.CreateRecord(TBIFFRecord.BOF);
                bof.Type = BofRecord.TType.TYPE_WORKBOOK;
                records.Add(bof);
                records.Add(book.fWindowOne ?? RecordFactory.CreateRecord(TBIFFRecord.WindowOne));
                for (int i = 0; i < book.mFonts.Count; i++)
                    records.Add(CreateFontRecord((XlsFont)book.mFonts[i]));
                book.mFormats.AppendRecords(records);
                for (int i = 0; i < book.mExtFormats.Count; i++)
                    records.Add(book.mExtFormats.GetAt(i).GetFormatRecord());
                for (int i = 0; i < book.mStyles.Count; i++)
                    records.Add(((XlsStyle)book.mStyles[i]).Record);
                WriteDrawingRecords(records, book);
                book.fNames.Serialize(records);
                List<ITabSheet> sheets = new List<ITabSheet>();
                if (singleSheet && sheet != null)
                    sheets.Add(sheet);
                else
                    for (int i = 0; i < book.objects.Count; i++)
                        sheets.Add(book.objects[i]);
                foreach (ITabSheet tabSheet in sheets)
                    records.Add(CreateBoundSheet(tabSheet));
                SstRecord sst = (SstRecord)RecordFactory.CreateRecord(TBIFFRecord.SST);
                object[] strings = new object[book.mDictionary.Count];
                for (int i = 0; i < strings.Length; i++)
                    strings[i] = book.mDictionary.GetSSTContentByIndex(i);
                sst.Strings = strings;
                records.Add(sst);
                records.Add(RecordFactory.CreateRecord(TBIFFRecord.EOF));
                foreach (ITabSheet tabSheet in sheets)
                    ((XlsWorksheetBase)tabSheet).SerializeDataToList(records);
            }

            // A FONT record (BIFF8) of a workbook font: height in twips, options (italic 0x02, strikeout 0x08,
            // outline 0x10, shadow 0x20), colour index, weight (700 bold, else 400), escapement (1 super, 2 sub),
            // underline code, family, character set, then the name as a 16-bit string. Fonts are written in the
            // list's order; the file format's skipped font index 4 is not applied (neither is it by the reader).
            private static BiffRecordRaw CreateFontRecord(XlsFont font)
            {
                string name = font.FontName ?? string.Empty;
                byte[] data = new byte[16 + name.Length * 2];
                ushort options = 0;
                if (font.IsItalic)
                    options |= 0x02;
                if (font.IsStrikethrough)
                    options |= 0x08;
                if (font.MacOSOutlineFont)
                    options |= 0x10;
                if (font.MacOSShadow)
                    options |= 0x20;
                BitConverter.GetBytes((ushort)Math.Round(font.Size * 20)).CopyTo(data, 0);
                BitConverter.GetBytes(options).CopyTo(data, 2);
                BitConverter.GetBytes((ushort)font.KnownColor).CopyTo(data, 4);
                BitConverter.GetBytes((ushort)(font.IsBold ? 700 : 400)).CopyTo(data, 6);
                BitConverter.GetBytes((ushort)(font.IsSuperscript ? 1 : font.IsSubscript ? 2 : 0)).CopyTo(data, 8);
                data[10] = (byte)font.Underline;
                data[11] = (byte)font.Family;
                data[12] = (byte)font.CharSet;
                data[14] = (byte)name.Length;
                data[15] = 1;
                System.Text.Encoding.Unicode.GetBytes(name, 0, name.Length, data, 16);
                RawBiffRecord record = new RawBiffRecord();
                record.WriteCode((int)TBIFFRecord.Font);
                record.Data = data;
                record.Length = data.Length;
                return record;
            }
        }
    }
}
