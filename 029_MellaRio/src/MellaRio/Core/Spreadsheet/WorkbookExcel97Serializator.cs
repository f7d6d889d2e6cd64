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
                if (book.encryptionSalt == null)
                {
                    Guid guid = Guid.NewGuid();
                    book.encryptionSalt = guid.ToByteArray();
                }
                string password = book.password ?? "";
                if (password.Length > 15)
                {
                    throw new ArgumentOutOfRangeException("", "");
                }
                encryptor.SetEncryptionInfo(book.encryptionSalt, password);
                return encryptor;
            }

            private BoundSheet2 CreateBoundSheet(INamedObject sheet)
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
                OleCompoundFile compoundFile;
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
                        worksheet.CellRecords.Table.PrepareFormulas();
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
                    if (!propertiesWritten)
                    {
                        this.WriteDocumentProperties(book, storage);
                    }
                }
                finally
                {
                    storage.Flush();
                    if (disposeStorage)
                    {
                        storage.Dispose();
                    }
                }
            }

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
                if (storage.ContainsEntry(""))
                {
                    storage.DeleteEntry("");
                }
                stream = storage.CreateStream("");
                stream.Position = 0L;
                summaryTable.Save(stream);
                stream.Close();
                if (storage.ContainsEntry(""))
                {
                    storage.DeleteEntry("");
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
                    entries = book.pageSetupRecord.Clone();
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
                names = source.StorageNames();
                for (int i = 0; i < names.Length; i++)
                {
                    if (names[i] != "")
                    {
                        entry = source.OpenEntry(names[i]);
                        try
                        {
                            target.AddEntry(entry);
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
        }
    }
}
