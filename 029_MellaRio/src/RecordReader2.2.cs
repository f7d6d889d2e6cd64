/*
 * Reads a chart sheet's records from a ByteStream2 into the context's target sheet. ReadRecord
 * switches that sheet into chart-sheet mode and adds a SheetModel. It then loops over record types
 * until it meets type 130, sending known types to private readers and skipping the rest. Each
 * reader pulls its payload through recordSource.ReadRecordData and copies values at fixed offsets
 * into the sheet's views, protection, page setup or code name. The readers depend on the stream
 * and sheetContext fields that ReadRecord assigns, so they only work once ReadRecord has started.
 */
using System;

internal partial class RecordReader2
{
    private EvaluationContext evaluationContext;
    private RecordSource recordSource;
    private ByteStream2 stream;
    private WorkbookContext sheetContext;
    private Context context;
    private LookupRegistry lookupRegistry;
    /// <summary>
    /// Scratch state shared by all readers; each record read overwrites the type, payload and
    /// length left by the previous one.
    /// </summary>
    private int recordType;
    private byte[] recordData;
    private int recordLength;
    private Worksheet2 worksheet;

    /// <summary>
    /// Takes the evaluation context from the source once; ReadChartSheetProperties later uses it to
    /// resolve the tab colour.
    /// </summary>
    internal RecordReader2(RecordSource source)
    {
        recordSource = source;
        evaluationContext = source.EvaluationContext;
        lookupRegistry = source.LookupRegistry;
    }

    internal void ReadRecord(Context context, ByteStream2 stream)
    {
        this.context = context;
        sheetContext = context.Target;
        worksheet = sheetContext.GetWorksheet();
        sheetContext.SetMode(ChannelMode.ChartSheet);
        sheetContext.GetModels().Add(new SheetModel(sheetContext));
        this.stream = stream;

        // The loop ends only on type 130, after which one more byte is skipped. Types 550, 551,
        // 552 and 562 each read a UTF-16 string at offset 0 of their payload into Title, Message,
        // Subtitle or Note.
        while (true)
        {
            recordType = this.stream.ReadRecordType();
            switch (recordType)
            {
                case 130:
                    this.stream.Skip(1L);
                    return;
                case 139:
                    ReadViews();
                    break;
                case 476:
                    ReadMargins();
                    break;
                case 479:
                    ReadHeaderFooter();
                    break;
                case 550:
                    recordData = recordSource.ReadRecordData(this.stream);
                    context.Title = BinaryCodec.ReadUtf16String(recordData, 0);
                    break;
                case 551:
                    recordData = recordSource.ReadRecordData(this.stream);
                    context.Message = BinaryCodec.ReadUtf16String(recordData, 0);
                    break;
                case 552:
                    recordData = recordSource.ReadRecordData(this.stream);
                    context.Subtitle = BinaryCodec.ReadUtf16String(recordData, 0);
                    break;
                case 562:
                    recordData = recordSource.ReadRecordData(this.stream);
                    context.Note = BinaryCodec.ReadUtf16String(recordData, 0);
                    break;
                case 651:
                    ReadChartSheetProperties();
                    break;
                case 652:
                    ReadPageSetup();
                    break;
                case 669:
                    ReadProtection();
                    break;
                // Unknown types are skipped by their declared length, so the next ReadRecordType
                // starts at the following record.
                default:
                    recordLength = this.stream.ReadRecordLength();
                    this.stream.Skip((long)recordLength);
                    break;
            }
        }
    }

    /// <summary>
    /// The colour is read from offset 2. It is applied only when isDefault is false and IsSpecified
    /// is false. The code name is always set, from a UTF-16 string at offset 10.
    /// </summary>
    private void ReadChartSheetProperties()
    {
        recordData = recordSource.ReadRecordData(stream);
        bool isDefault = false;
        ColorFormat tabColor = StyleRecordParser.ReadTypedValue(recordData, 2, out isDefault);
        if (!isDefault && !tabColor.IsSpecified)
        {
            sheetContext.SetTabColor(tabColor.ResolveColor(evaluationContext));
        }
        sheetContext.SetCodeName(BinaryCodec.ReadUtf16String(recordData, 10));
    }

    /// <summary>
    /// Skips one byte, registers a new view, then reads nested records until type 142. For type
    /// 141, bit 0 of byte 0 gives the selected state, so 0x03 means selected. The Int32 at offset 2
    /// gives the workbook view id.
    /// </summary>
    private void ReadViews()
    {
        stream.Skip(1L);
        ResourceItem view = new ResourceItem(sheetContext);
        sheetContext.AddView(view);

        while (true)
        {
            recordType = stream.ReadRecordType();
            switch (recordType)
            {
                case 141:
                    recordData = recordSource.ReadRecordData(stream);
                    sheetContext.SetSelected((recordData[0] & 1) != 0);
                    sheetContext.SetWorkbookViewId(BitConverter.ToInt32(recordData, 2));
                    break;
                case 142:
                    stream.Skip(1L);
                    return;
                default:
                    recordLength = stream.ReadRecordLength();
                    stream.Skip((long)recordLength);
                    break;
            }
        }
    }

    /// <summary>
    /// Reads the password hash as a UInt16 at offset 0. A zero at byte 2 makes content editable,
    /// and a zero at byte 6 makes objects editable; for example, byte 2 = 1 locks content.
    /// </summary>
    private void ReadProtection()
    {
        recordData = recordSource.ReadRecordData(stream);
        ItemWriter protection = sheetContext.GetProtection();
        protection.SetPasswordHash(BitConverter.ToUInt16(recordData, 0));
        protection.SetContentEditable(recordData[2] == 0);
        protection.SetObjectsEditable(recordData[6] == 0);
    }

    /// <summary>
    /// Reads six consecutive 8-byte doubles at offsets 0 to 40, so the payload needs at least 48
    /// bytes or BitConverter throws.
    /// </summary>
    private void ReadMargins()
    {
        recordData = recordSource.ReadRecordData(stream);
        StyleRecord4 pageSetup = sheetContext.GetPageSetup();
        pageSetup.SetLeftMargin(BitConverter.ToDouble(recordData, 0));
        pageSetup.SetRightMargin(BitConverter.ToDouble(recordData, 8));
        pageSetup.SetTopMargin(BitConverter.ToDouble(recordData, 16));
        pageSetup.SetBottomMargin(BitConverter.ToDouble(recordData, 24));
        pageSetup.SetHeaderMargin(BitConverter.ToDouble(recordData, 32));
        pageSetup.SetFooterMargin(BitConverter.ToDouble(recordData, 40));
    }

    private void ReadPageSetup()
    {
        recordData = recordSource.ReadRecordData(stream);
        StyleRecord4 pageSetup = sheetContext.GetPageSetup();
        byte flags = recordData[18];

        // Flags live in byte 18. When bit value 2 is clear, paper size and resolutions come from
        // the Int32s at 0, 4 and 8, and orientation is read only if bit value 8 is also clear.
        if ((flags & 2) == 0)
        {
            pageSetup.SetPaperSize((CellFormat14)BitConverter.ToInt32(recordData, 0));
            pageSetup.SetHorizontalResolution(BitConverter.ToInt32(recordData, 4));
            pageSetup.SetVerticalResolution(BitConverter.ToInt32(recordData, 8));
            if ((flags & 8) == 0)
            {
                // Example: flags 0x11 (1 + 16) gives landscape, sets the first page number and
                // leaves black-and-white and draft off.
                pageSetup.SetOrientation((flags & 1) != 0 ? ValueKind7.Landscape : ValueKind7.Portrait);
            }
        }

        // Only here is the automatic first page number turned off, taking the Int16 at offset 16
        // as the start.
        if ((flags & 16) != 0)
        {
            pageSetup.SetFirstPageNumber(BitConverter.ToInt16(recordData, 16));
            pageSetup.SetAutoFirstPageNumber(false);
        }

        pageSetup.SetBlackAndWhite((flags & 4) != 0);
        pageSetup.SetDraft((flags & 32) != 0);
    }

    private void ReadHeaderFooter()
    {
        recordData = recordSource.ReadRecordData(stream);
        StyleRecord4 pageSetup = sheetContext.GetPageSetup();
        pageSetup.SetHeaderFooterFlags(recordData[0]);

        // Strings start after the flag byte. ReadString advances offset by ref, so the six calls
        // must keep this order or each string would go to the wrong header or footer.
        int offset = 2;
        ApplySections(BinaryCodec.ReadString(recordData, ref offset), pageSetup.SetOddHeader);
        ApplySections(BinaryCodec.ReadString(recordData, ref offset), pageSetup.SetOddFooter);
        ApplySections(BinaryCodec.ReadString(recordData, ref offset), pageSetup.SetEvenHeader);
        ApplySections(BinaryCodec.ReadString(recordData, ref offset), pageSetup.SetEvenFooter);
        ApplySections(BinaryCodec.ReadString(recordData, ref offset), pageSetup.SetFirstHeader);
        ApplySections(BinaryCodec.ReadString(recordData, ref offset), pageSetup.SetFirstFooter);
    }

    /// <summary>
    /// A null or empty text leaves the target untouched. Otherwise the text is split into sections,
    /// and the setter gets each non-null section with its index. For example, [null, "Page", null]
    /// calls only setter(1, "Page").
    /// </summary>
    private static void ApplySections(string text, Action<int, string> setter)
    {
        if (text == null || text == "")
        {
            return;
        }

        string[] sections = ReferenceExpander.SplitSections(text);
        for (int i = 0; i < sections.Length; i++)
        {
            if (sections[i] != null)
            {
                setter(i, sections[i]);
            }
        }
    }
}
