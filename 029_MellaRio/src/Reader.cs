/*
 * Walks the record stream of one worksheet, reading a two-byte record type on each pass and
 * routing it either to inline decoding or to a Read* helper of the same class. Inline cases mostly
 * call ReadRecordPayload to fill the shared recordData buffer, then decode fixed offsets into
 * workbook settings, the current sheet's format, outline and filters, or the page setup reached
 * through Drawings. A few cases read ahead into the next record's type and rewind two bytes with
 * SkipBytes(-2) when that record belongs to the outer loop. Unknown types are skipped by their
 * stated length, and the method returns only from the 0x0A case, after FinishSheet learns whether
 * a zoom value was read.
 */
using System;
using System.Collections;

internal partial class RecordParser4
{
    #region ParseRecords
    /// <summary>
    /// Reads the records of the current sheet and fills the waited properties.
    /// </summary>
    /// <param name="reader">Binary record reader.</param>
    private void ParseRecords(BinaryRecordReader reader)
    {
        //Default style index of every column.
        ushort[] columnStyles = new ushort[256];
        // All 256 entries start at 15, and the same array is passed to the 0x7D and 0xBE handlers,
        // so those records work against these defaults.
        for (int index = 0; index < columnStyles.Length; index++)
        {
            columnStyles[index] = 15;
        }
        // Clearing currentRecord and replacing offsetMap keeps state from a previously parsed
        // sheet from carrying into this one.
        currentRecord = null;
        offsetMap = new Hashtable();
        // Stays false unless a 0xA0 record with a nonzero denominator is read; FinishSheet
        // receives it so it can tell an explicit zoom from none.
        bool zoomRead = false;

        // Each handler must leave the reader exactly at the next record's type field, because this
        // loop reads the type without any resynchronisation.
        while (true)
        {
            recordType = reader.ReadUInt16(headerBuffer);

            switch (recordType)
            {
                case 0x06:
                case 0x406:
                    DispatchMessage(reader);
                    break;
                case 0x0A:
                    // Skips the two-byte length field of the terminating record, which carries no
                    // payload, before finishing the sheet and leaving the loop.
                    reader.SkipBytes(2);
                    FinishSheet(zoomRead);
                    return;
                case 0x0C:
                    ReadRecordPayload(reader);
                    context.GetWorkbook().GetSettings().Iterations(BitConverter.ToUInt16(recordData, 0));
                    break;
                case 0x0D:
                    {
                        ReadRecordPayload(reader);
                        ushort mode = BitConverter.ToUInt16(recordData, 0);
                        // Any value other than 0 or 1 falls to the default branch; for example,
                        // mode 2 yields CalcMode.AutomaticExceptTables.
                        switch (mode)
                        {
                            case 0:
                                context.GetWorkbook().GetSettings().Protection(CalcMode.Manual);
                                break;
                            case 1:
                                context.GetWorkbook().GetSettings().Protection(CalcMode.Automatic);
                                break;
                            default:
                                context.GetWorkbook().GetSettings().Protection(CalcMode.AutomaticExceptTables);
                                break;
                        }
                        break;
                    }
                case 0x0F:
                    ReadRecordPayload(reader);
                    // The flag passed is true when the stored 16-bit value is zero, so a value of
                    // 1 sets it to false.
                    context.GetWorkbook().GetCalculationSettings().SetR1C1Mode(BitConverter.ToUInt16(recordData, 0) == 0);
                    break;
                case 0x10:
                    ReadRecordPayload(reader);
                    context.GetWorkbook().GetSettings().Tolerance(BitConverter.ToDouble(recordData, 0));
                    break;
                case 0x11:
                    ReadRecordPayload(reader);
                    context.GetWorkbook().GetSettings().IsCalculated(recordData[0] == 1);
                    break;
                case 0x12:
                    ReadRecordPayload(reader);
                    // The sheet is marked visible when the first payload byte is 0, so any nonzero
                    // byte sets it to false.
                    CurrentSheet.Format().SetIsVisibleFlag(recordData[0] == 0);
                    break;
                case 0x13:
                    ReadRecordPayload(reader);
                    CurrentSheet.Format().SetChecksum(BitConverter.ToUInt16(recordData, 0));
                    break;
                case 0x14:
                    ReadRecordPayload(reader);
                    // An empty header payload is ignored, leaving whatever header the page setup
                    // already holds.
                    if (recordData != null && recordData.Length != 0)
                    {
                        Drawings.GetPageSetup().ParseHeaderRecord(recordData);
                    }
                    break;
                case 0x15:
                    ReadRecordPayload(reader);
                    // As with the header, an empty footer payload leaves the existing footer
                    // untouched.
                    if (recordData != null && recordData.Length != 0)
                    {
                        Drawings.GetPageSetup().ParseFooterRecord(recordData);
                    }
                    break;
                case 0x1A:
                    ReadExternRanges(reader);
                    break;
                case 0x1B:
                    ReadExternSheets(reader);
                    break;
                case 0x1C:
                    ReadFormulaBlock(reader);
                    break;
                case 0x1D:
                    ReadRowRecords(reader);
                    break;
                case 0x26:
                    {
                        ReadRecordPayload(reader);
                        double leftMargin = BitConverter.ToDouble(recordData, 0);
                        // Margins outside 0 to 49 are replaced by 0 rather than rejected; for
                        // example, -0.5 or 60 becomes 0, while 0.75 passes unchanged. The three
                        // cases below apply the same rule.
                        if (leftMargin < 0d || leftMargin > 49d)
                        {
                            leftMargin = 0d;
                        }
                        Drawings.GetPageSetup().LeftMargin(leftMargin);
                        break;
                    }
                case 0x27:
                    {
                        ReadRecordPayload(reader);
                        double rightMargin = BitConverter.ToDouble(recordData, 0);
                        if (rightMargin < 0d || rightMargin > 49d)
                        {
                            rightMargin = 0d;
                        }
                        Drawings.GetPageSetup().RightMargin(rightMargin);
                        break;
                    }
                case 0x28:
                    {
                        ReadRecordPayload(reader);
                        double topMargin = BitConverter.ToDouble(recordData, 0);
                        if (topMargin < 0d || topMargin > 49d)
                        {
                            topMargin = 0d;
                        }
                        Drawings.GetPageSetup().TopMargin(topMargin);
                        break;
                    }
                case 0x29:
                    {
                        ReadRecordPayload(reader);
                        double bottomMargin = BitConverter.ToDouble(recordData, 0);
                        if (bottomMargin < 0d || bottomMargin > 49d)
                        {
                            bottomMargin = 0d;
                        }
                        Drawings.GetPageSetup().BottomMargin(bottomMargin);
                        break;
                    }
                case 0x2A:
                    ReadRecordPayload(reader);
                    // Either of the first two payload bytes being nonzero turns the option on, so
                    // the 16-bit value is treated as a boolean regardless of which byte holds it.
                    Drawings.GetPageSetup().PrintHeadings = recordData[0] != 0 || recordData[1] != 0;
                    break;
                case 0x2B:
                    ReadRecordPayload(reader);
                    Drawings.GetPageSetup().PrintGridlines = recordData[0] != 0 || recordData[1] != 0;
                    break;
                case 0x41:
                    ReadHeader(reader);
                    break;
                case 0x4D:
                    {
                        // This case reads its own length instead of using ReadRecordPayload,
                        // because it must inspect the first two payload bytes before deciding
                        // whether to keep the rest.
                        recordLength = reader.ReadUInt16(headerBuffer);
                        // A payload shorter than two bytes has no room for the environment field,
                        // so it is skipped whole and no printer data is stored.
                        if (recordLength < 2)
                        {
                            reader.SkipBytes(recordLength);
                            break;
                        }
                        int environment = reader.ReadUInt16(headerBuffer);
                        // Only environment 0 is collected; any other value skips the remaining
                        // recordLength - 2 bytes and leaves PrinterData as it was.
                        if (environment != 0)
                        {
                            reader.SkipBytes(recordLength - 2);
                            break;
                        }
                        byte[] part = new byte[recordLength - 2];
                        reader.ReadBytes(part);
                        ArrayList parts = new ArrayList();
                        parts.Add(part);
                        int totalSize = part.Length;
                        bool reading = true;
                        // Gathers follow-on 0x4D parts and 0x3C continuation payloads until some
                        // other record type appears; totalSize tracks the combined length for the
                        // final buffer.
                        while (reading)
                        {
                            recordType = reader.ReadUInt16(headerBuffer);
                            if (recordType == 0x4D)
                            {
                                recordLength = reader.ReadUInt16(headerBuffer);
                                if (recordLength < 2)
                                {
                                    // A short follow-on part contributes nothing and the loop goes
                                    // on to the next record header.
                                    reader.SkipBytes(recordLength);
                                    continue;
                                }
                                environment = reader.ReadUInt16(headerBuffer);
                                part = new byte[recordLength - 2];
                                reader.ReadBytes(part);
                                parts.Add(part);
                                totalSize += part.Length;
                            }
                            else if (recordType == 0x3C)
                            {
                                ReadRecordPayload(reader);
                                parts.Add(recordData);
                                totalSize += recordLength;
                            }
                            else
                            {
                                // The type just read belongs to the outer loop, so collection
                                // stops here and the reader is rewound below.
                                reading = false;
                            }
                        }
                        // Moves back over the two-byte type consumed by the inner loop so the
                        // outer loop reads that record again.
                        reader.SkipBytes(-2);
                        byte[] printerData = new byte[totalSize];
                        int position = 0;
                        // Concatenates the parts in file order; for example, a first part of 8
                        // bytes followed by a 20-byte continuation gives a 28-byte buffer with the
                        // continuation starting at position 8.
                        for (int index = 0; index < parts.Count; index++)
                        {
                            part = (byte[])parts[index];
                            Array.Copy(part, 0, printerData, position, part.Length);
                            position += part.Length;
                        }
                        Drawings.GetPageSetup().PrinterData = printerData;
                        break;
                    }
                case 0x55:
                    ReadScaledValue(reader);
                    break;
                case 0x5F:
                    ReadRecordPayload(reader);
                    context.GetWorkbook().GetCalculationSettings().SetRecalcBeforeSave(recordData[0] == 1);
                    break;
                case 0x63:
                    ReadRecordPayload(reader);
                    CurrentSheet.Format().SetIsEnabled(recordData[0] == 0);
                    break;
                case 0x7D:
                    ReadIndexedValues(reader, columnStyles);
                    break;
                case 0x81:
                    ReadRecordPayload(reader);
                    CurrentSheet.WsBoolFlags = BitConverter.ToInt16(recordData, 0);
                    // Bit 256 clear means percent scaling; bits 64 and 128 clear turn off summary
                    // rows below and summary columns to the right. These checks only ever set
                    // false, so set bits leave the outline's current values unchanged.
                    Drawings.GetPageSetup().IsPercentScale = (CurrentSheet.WsBoolFlags & 256) == 0;
                    if ((CurrentSheet.WsBoolFlags & 64) == 0)
                    {
                        CurrentSheet.GetOutline().SummaryRowBelow = false;
                    }
                    if ((CurrentSheet.WsBoolFlags & 128) == 0)
                    {
                        CurrentSheet.GetOutline().SummaryColumnRight = false;
                    }
                    break;
                case 0x83:
                    ReadRecordPayload(reader);
                    // Like the print options above, either nonzero byte of the first two enables
                    // centring.
                    Drawings.GetPageSetup().CenterHorizontally(recordData[0] != 0 || recordData[1] != 0);
                    break;
                case 0x84:
                    ReadRecordPayload(reader);
                    Drawings.GetPageSetup().CenterVertically(recordData[0] != 0 || recordData[1] != 0);
                    break;
                case 0x90:
                    ReadRecordPayload(reader);
                    // A new BinaryPayloadMessage is attached as the sheet's tables before the raw
                    // payload is handed to the hyperlinks collection.
                    CurrentSheet.SetTables(new BinaryPayloadMessage());
                    CurrentSheet.Hyperlinks().SetPayload(recordData);
                    break;
                case 0x99:
                    {
                        ReadRecordPayload(reader);
                        ushort width = BitConverter.ToUInt16(recordData, 0);
                        // The value from context.rie() is subtracted before dividing by 256; for
                        // example, a width of 2304 with rie returning 0 gives 9.0. A result below
                        // zero is clamped to 0.
                        double standardWidth = (width - context.rie()) / 256d;
                        if (standardWidth < 0d)
                        {
                            standardWidth = 0d;
                        }
                        Drawings.SetScaleValue(standardWidth);
                        break;
                    }
                case 0x9B:
                    // Only the two-byte length field is skipped here, so this record is handled as
                    // having no payload.
                    reader.SkipBytes(2);
                    break;
                case 0x9D:
                    {
                        ReadRecordPayload(reader);
                        // Searches the named ranges for the entry with an empty name on this
                        // sheet's index; when none exists, filters are not loaded.
                        CellRecord filterName = context.GetNamedRanges().FindByName("", CurrentSheet.GetSheetIndex());
                        if (filterName != null)
                        {
                            CurrentSheet.Filters().LoadFrom(filterName);
                        }
                        break;
                    }
                case 0x9E:
                    ReadCell(reader, CurrentSheet.Filters());
                    break;
                case 0xA0:
                    {
                        ReadRecordPayload(reader);
                        ushort numerator = BitConverter.ToUInt16(recordData, 0);
                        ushort denominator = BitConverter.ToUInt16(recordData, 2);
                        // A zero denominator is ignored so the division cannot fail; for example,
                        // 3 over 4 gives 75, and 1 over 3 gives 33 because the division is
                        // integer.
                        if (denominator != 0)
                        {
                            zoomRead = true;
                            // Integer arithmetic truncates toward zero, so the stored zoom is
                            // always a whole percentage.
                            sheetZoom = numerator * 100 / denominator;
                        }
                        break;
                    }
                case 0xA1:
                    ReadRecordPayload(reader);
                    // The setup payload is parsed only while IsModified is false, so once a setup
                    // has been applied, later 0xA1 records are read but not parsed.
                    if (!Drawings.GetPageSetup().IsModified)
                    {
                        Drawings.GetPageSetup().ParseSetupRecord(recordData);
                        Drawings.GetPageSetup().IsModified = true;
                    }
                    // Reads ahead one record type: a 0x89C record directly after the setup is read
                    // into the page setup's name table, and any other type is rewound for the
                    // outer loop.
                    recordType = reader.ReadUInt16(headerBuffer);
                    if (recordType == 0x89C)
                    {
                        ReadNameTable(Drawings.GetPageSetup(), reader, null);
                    }
                    else
                    {
                        reader.SkipBytes(-2);
                    }
                    break;
                case 0xB0:
                    ReadEmbeddedSheet(reader);
                    break;
                case 0xBD:
                    ReadEntryTable(reader);
                    break;
                case 0xBE:
                    ReadUShortArray(reader, columnStyles);
                    break;
                case 0xD7:
                    // The workbook's encryption check runs before the body of this record is
                    // skipped by its length.
                    context.GetWorkbook().CheckEncryption();
                    recordLength = reader.ReadUInt16(headerBuffer);
                    reader.SkipBytes(recordLength);
                    break;
                case 0xDD:
                    ReadRecordPayload(reader);
                    // Pinned is set when the first byte is 0, following the same zero-means-true
                    // pattern as the visible and enabled flags.
                    CurrentSheet.Format().SetIsPinned(recordData[0] == 0);
                    break;
                case 0xE5:
                    ReadFieldTable(reader);
                    break;
                case 0xE9:
                    ReadContinuedRecords(reader);
                    break;
                case 0xEC:
                    {
                        // The nested reader receives this parser, the same binary reader and
                        // CurrentSheet twice, and reads its records from the current position.
                        RecordReader drawingReader = new RecordReader(this, reader, context, CurrentSheet, CurrentSheet);
                        drawingReader.ReadRecords();
                        break;
                    }
                case 0xFD:
                    ReadIntEntry(reader);
                    break;
                case 0x1AA:
                    ReadDataRecord(reader);
                    break;
                case 0x1AD:
                    ReadPreamble(reader);
                    break;
                case 0x1B0:
                    ProcessRecords(reader);
                    break;
                case 0x1B2:
                    {
                        ReadRecordPayload(reader);
                        // The header payload is loaded first, then the Int32 at offset 14 gives
                        // how many following records to read; a count of zero or less reads none.
                        CurrentSheet.Rows2().Load(recordData);
                        int validationCount = BitConverter.ToInt32(recordData, 14);
                        for (int index = 0; index < validationCount; index++)
                        {
                            // Each following record's two-byte type is skipped rather than
                            // checked, after which ReadRecordPayload reads its length and body.
                            reader.SkipBytes(2);
                            ReadRecordPayload(reader);
                            PacketCodec codec = new PacketCodec(CurrentSheet);
                            SharedFormula validation = codec.Deserialize(recordData);
                            // Records that deserialize to null are dropped, so the number of
                            // appended entries can be lower than validationCount.
                            if (validation != null)
                            {
                                CurrentSheet.Rows2().Append(validation);
                            }
                        }
                        break;
                    }
                case 0x1B8:
                    ReadNameEntry(reader);
                    break;
                case 0x1BA:
                    ReadStringRecord3(reader);
                    break;
                case 0x201:
                    ReadBasicEntry(reader);
                    break;
                case 0x203:
                    ReadFloatEntry(reader);
                    break;
                case 0x204:
                    ReadNamedEntry(reader);
                    break;
                case 0x205:
                    ReadFlagValue(reader);
                    break;
                case 0x208:
                    ReadEntryFlags(reader);
                    break;
                case 0x225:
                    ReadStatusFlag(reader);
                    break;
                case 0x23E:
                    ReadRecordBody(reader);
                    break;
                case 0x27E:
                    ReadNumericEntry(reader);
                    break;
                case 0x418:
                    LoadEntries(reader);
                    break;
                case 0x862:
                    ReadSheetHeader(reader);
                    break;
                case 0x866:
                    ReadHeaderFooterShapes(reader, Drawings.GetPageSetup());
                    break;
                case 0x867:
                    ReadRecordPayload(reader);
                    // Byte 12 of the payload selects the feature kind; only kind 2 is parsed into
                    // sheet format flags, and other kinds are read and discarded.
                    if (recordData[12] == 2)
                    {
                        CurrentSheet.Format().ParseFlags(recordData);
                    }
                    break;
                case 0x868:
                    ReadRecordPayload(reader);
                    // Byte 12 selects between the protection reader for kind 2 and the error-check
                    // reader for kind 3; any other kind is dropped.
                    if (recordData[12] == 2)
                    {
                        ReadProtectionFeature();
                    }
                    else if (recordData[12] == 3)
                    {
                        ReadErrorCheckFeature();
                    }
                    break;
                case 0x871:
                    ReadRecordPayload(reader);
                    // Kind 5 is a list feature: the list id at offset 23 raises context.MaxListId
                    // when larger, so the context ends up holding the largest id met across
                    // sheets.
                    if (recordData[12] == 5)
                    {
                        int listId = BitConverter.ToInt32(recordData, 23);
                        if (listId > context.MaxListId)
                        {
                            context.MaxListId = listId;
                        }
                        ReadListFeatureHeader(reader);
                    }
                    else
                    {
                        // The raw record list is created lazily on first use, so sheets without
                        // such records keep a null list.
                        if (CurrentSheet.GetRawFeatureRecords() == null)
                        {
                            CurrentSheet.SetRawFeatureRecords(new ArrayList());
                        }
                        // Rebuilds a complete record by placing a four-byte header of type and
                        // length before the payload; the first two bytes of each value's
                        // BitConverter form are used.
                        byte[] rawRecord = new byte[recordLength + 4];
                        Array.Copy(BitConverter.GetBytes(recordType), 0, rawRecord, 0, 2);
                        Array.Copy(BitConverter.GetBytes(recordLength), 0, rawRecord, 2, 2);
                        Array.Copy(recordData, 0, rawRecord, 4, recordData.Length);
                        CurrentSheet.GetRawFeatureRecords().Add(rawRecord);
                    }
                    break;
                case 0x872:
                    ReadTableFeature(reader);
                    break;
                case 0x875:
                    // Uses the same lazy creation of the raw record list as the 0x871 case above.
                    if (CurrentSheet.GetRawFeatureRecords() == null)
                    {
                        CurrentSheet.SetRawFeatureRecords(new ArrayList());
                    }
                    // PrependRecordHeader fills recordData for this record before it is stored in
                    // the raw list.
                    PrependRecordHeader(reader, recordType);
                    CurrentSheet.GetRawFeatureRecords().Add(recordData);
                    break;
                case 0x877:
                    ReadListRecord(reader);
                    break;
                case 0x879:
                    ReadSheetRows(reader);
                    break;
                case 0x87B:
                    LoadObjects(reader);
                    break;
                case 0x87E:
                    ReadStyle(reader, CurrentSheet.Filters());
                    break;
                case 0x88B:
                    ReadPageLayoutView(reader);
                    break;
                case 0x895:
                    {
                        ReadRecordPayload(reader);
                        ScreenModel screen = null;
                        // Bits 3 to 5 of byte 12 select the target; only value 2 routes to the
                        // filters' drawing model, and for any other value the record is left after
                        // its payload.
                        int sortType = recordData[12] >> 3 & 7;
                        if (sortType == 2)
                        {
                            screen = CurrentSheet.Filters().Drawings;
                        }
                        if (screen != null)
                        {
                            ReadBiffRecord(screen, reader);
                        }
                        break;
                    }
                default:
                    // Records without a handler are skipped by their length, keeping the reader
                    // aligned on the next record type.
                    recordLength = reader.ReadUInt16(headerBuffer);
                    reader.SkipBytes(recordLength);
                    break;
            }
        }
    }
    #endregion
}
