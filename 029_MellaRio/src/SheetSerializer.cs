using System;
using System.Collections;
using System.Collections.Generic;

internal class SheetSerializer
{
    private Workbook2 workbook;
    private WorkbookContext context;
    private StoragePathBuilder pathBuilder;
    private readonly int sheetCount;

    public SheetSerializer(Workbook2 workbook, StoragePathBuilder pathBuilder)
    {
        this.workbook = workbook;
        context = workbook.Sheets();
        sheetCount = context.Count;
        this.pathBuilder = pathBuilder;
    }

    internal void WriteSheetRecords(BinaryStreamWriter writer, int[] sheetOffsets)
    {
        int stringKey = 5;

        CipherHeader header = new CipherHeader(context.GetSession());
        header.WriteTo(writer);

        if (workbook.Document().HasValue())
            writer.Write(134);

        if (context.rgp() != null)
        {
            DrawingRecord keys = new DrawingRecord();
            keys.WriteImage(context.rgp());
            keys.WriteTo(writer);
        }
        else if (workbook.Document().ActiveSheetName() != null && workbook.Document().ActiveSheetName() != "")
        {
            if (workbook.ExportFormat() == PictureStretch.Xor)
            {
                DrawingRecord plain = new DrawingRecord();
                plain.WriteCodes(workbook.Document().ActiveSheetName());
                plain.WriteTo(writer);
            }
            else
            {
                PasswordCipher cipher = PasswordCipher.Create(workbook.Document().ActiveSheetName(), workbook.ExportFormat(), workbook.BlockSize);
                DrawingRecord login = new DrawingRecord();
                login.WriteObject(cipher);
                login.WriteTo(writer);
                context.rfo(cipher);
            }
        }

        if (workbook.Document().HasValue())
        {
            FileSharingPacket stringRecord = new FileSharingPacket(workbook);
            stringRecord.WriteTo(writer);
        }

        if (context.RawExtension() != null && context.RawExtension().RawRecords() != null && context.RawExtension().RawRecords().Count != 0)
        {
            for (int i = 0; i < context.RawExtension().RawRecords().Count; i++)
            {
                byte[] raw = (byte[])context.RawExtension().RawRecords()[i];
                writer.Write(raw);
            }
        }

        byte[] widthRecord = new byte[] { 66, 0, 2, 0, 176, 4 };
        Array.Copy(BitConverter.GetBytes(workbook.Document().DefaultWidth), 0, widthRecord, 4, 2);
        writer.Write(widthRecord);

        if (context.HasMacros())
        {
            writer.Write(211);
            if (context.HasMacroSignature())
                writer.Write(445);
        }

        if (context.CodeName() != null)
        {
            NameWriter nameWriter = new NameWriter();
            nameWriter.WriteName(context.CodeName());
            nameWriter.WriteTo(writer);
        }

        if (sheetCount < 4113)
        {
            writer.WriteInt16(317);
            writer.WriteInt16(2 * sheetCount);
            for (int r = 1; r <= sheetCount; r++)
                writer.WriteInt16(r);
        }

        if (context.RangeBounds() != null)
        {
            ChartRecord chart = new ChartRecord((RangeBounds)context.RangeBounds());
            chart.WriteTo(writer);
        }

        if (context.HasWindowProtection())
        {
            writer.WriteInt16(25);
            writer.WriteInt16(2);
            writer.WriteInt16(context.ProtectsWindows() ? 1 : 0);

            writer.WriteInt16(18);
            writer.WriteInt16(2);
            writer.WriteInt16(context.ProtectsStructure() ? 1 : 0);

            writer.WriteInt16(19);
            writer.WriteInt16(2);
            if (context.PasswordHash() != 0)
                writer.Write(context.PasswordHash());
            else
                writer.WriteInt16(0);
        }

        if (context.RawExtension() != null)
            context.RawExtension().WritePrefix(writer);

        WriteWindowSettings(writer);

        StringRecordSerializer fontSerializer = new StringRecordSerializer();
        Hashtable fontEntries = new Hashtable();
        for (int x = 0; x < context.Fonts().Count; x++)
        {
            FontInfo2 font = (FontInfo2)context.Fonts()[x];
            EntryCollection5 entries = fontSerializer.BuildRecord(font, Session.Biff8);
            if (entries != null && entries.Count != 0)
            {
                int tag;
                if (x >= 4)
                    tag = x + 1;
                else
                    tag = x;
                fontEntries[tag] = entries;
            }
            fontSerializer.WriteTo(writer);
        }

        for (int cr = 0; cr < context.rhu().Count; cr++)
        {
            DefinedNameRecord3 definedName = (DefinedNameRecord3)context.rhu()[cr];
            definedName.WriteTo(writer);
        }

        LegacyFrameHeader frame = new LegacyFrameHeader();
        Hashtable formatEntries = new Hashtable();
        Crc32Calculator2 crc = new Crc32Calculator2();
        for (int index = 0; index < context.Formats().Count; index++)
        {
            CellFormat7 format = context.Formats().GetItem(index);
            WriteFormat(format, index, frame, crc, fontEntries, formatEntries);
            frame.WriteTo(writer);
        }

        if (formatEntries.Count != 0)
        {
            StatusPacket status = new StatusPacket();
            status.SetStatus(context.Formats().Count, crc.Checksum());
            status.WriteTo(writer);
            for (int index = 0; index < context.Formats().Count; index++)
            {
                EntryCollection5 entries = (EntryCollection5)formatEntries[index];
                if (entries != null)
                {
                    FilterRecord filter = new FilterRecord();
                    filter.BuildPacket(index, entries);
                    filter.WriteTo(writer);
                }
            }
        }

        WriteExtendedFormats(writer);

        for (int tr = 0; tr < context.Formats().Count; tr++)
        {
            CellFormat7 format = context.Formats().GetItem(tr);
            if (format.Text() == null || format.Text() == "")
                continue;

            ColorIndexRecord property = new ColorIndexRecord();
            string name = format.Text();
            bool isBuiltIn = false;
            byte builtInId = 0;
            if (name != null)
            {
                if (LookupTables.LookupTable193 == null)
                {
                    Dictionary<string, int> builtInNames = new Dictionary<string, int>(6);
                    builtInNames.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", stringKey), 0);
                    builtInNames.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", stringKey), 1);
                    builtInNames.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", stringKey), 2);
                    builtInNames.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", stringKey), 3);
                    builtInNames.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", stringKey), 4);
                    builtInNames.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", stringKey), 5);
                    LookupTables.LookupTable193 = builtInNames;
                }

                int builtInIndex;
                if (LookupTables.LookupTable193.TryGetValue(name, out builtInIndex))
                {
                    switch (builtInIndex)
                    {
                        case 0:
                            builtInId = 0;
                            isBuiltIn = true;
                            break;
                        case 1:
                            builtInId = 3;
                            isBuiltIn = true;
                            break;
                        case 2:
                            builtInId = 4;
                            isBuiltIn = true;
                            break;
                        case 3:
                            builtInId = 5;
                            isBuiltIn = true;
                            break;
                        case 4:
                            builtInId = 6;
                            isBuiltIn = true;
                            break;
                        case 5:
                            builtInId = 7;
                            isBuiltIn = true;
                            break;
                    }
                }
            }

            if (isBuiltIn)
                property.SetIndexedValue((ushort)tr, builtInId);
            else
                property.SetStringValue((ushort)tr, format.Text());
            property.WriteTo(writer);
        }

        WriteNamedStyles(writer);

        SortedIndexRecord sortedIndex = new SortedIndexRecord();
        sortedIndex.WriteSortedIndexes(context.rgk());
        sortedIndex.WriteTo(writer);

        if (context.UserViews() != null)
        {
            ArrayList userViews = context.UserViews();
            if (userViews.Count > 0)
            {
                for (int avg = 0; avg < userViews.Count; avg++)
                {
                    byte[] view = (byte[])userViews[avg];
                    writer.WriteInt16(425);
                    writer.Write((short)view.Length);
                    writer.Write(view);
                }

                writer.WriteInt16(352);
                writer.WriteInt16(2);
                writer.WriteInt16(context.UsesSelfReferences() ? 1 : 0);
            }
        }

        if (context.PivotCaches() != null && context.PivotCaches().Count != 0)
        {
            foreach (PivotCache2 cache in context.PivotCaches())
                cache.WriteTo(writer);
        }

        if (context.UsesSelfReferences())
        {
            writer.WriteInt16(352);
            writer.WriteInt16(2);
            writer.WriteInt16(1);
        }

        for (int dbl = 0; dbl < sheetCount; dbl++)
        {
            sheetOffsets[dbl] = (int)(writer.GetPosition() + 4L);
            Worksheet2 sheet = context.GetSheet(dbl);
            string sheetName = sheet.SheetName();
            short options = sheet.Alignment();
            if (sheet.PrintMode() == BoundSheetType.VbModule)
                options += 1536;
            else if (sheet.PrintMode() == BoundSheetType.Chart)
                options += 512;
            else if (sheet.PrintMode() == BoundSheetType.Macro)
                options += 256;

            StringRecord2 sheetRecord = new StringRecord2(options, sheetName, Session.Biff8);
            sheetRecord.WriteTo(writer);
        }

        LcidRecord lcid = new LcidRecord(workbook.Document().FormatRules(), workbook.Document().ActiveFormat());
        lcid.WriteTo(writer);
        int nameIndex = -1;

        if (context.GetNames() != null && context.GetNames().Count != 0)
        {
            for (int i = 0; i < context.GetNames().Count; i++)
            {
                Hyperlink3 link = context.GetNames().GetEntry(i);
                NameTableRecord nameRecord = new NameTableRecord();
                nameRecord.WriteRecord(link, sheetCount);
                nameRecord.WriteTo(writer);

                for (int log = 0; log < link.Entries().Count; log++)
                {
                    DataRecordWriter dataWriter = new DataRecordWriter();
                    dataWriter.WriteRecord((CellRecord3)link.Entries()[log]);
                    dataWriter.WriteTo(writer);
                }

                if (link.Details() != null)
                {
                    ArrayList details = link.Details();
                    for (int mso = 0; mso < details.Count; mso++)
                    {
                        SortedRecordList2 pages = (SortedRecordList2)details[mso];
                        if (pages != null && pages.HasRecords)
                            WritePageRecords(writer, pages, mso);
                    }
                }
            }
        }

        WriteNameTable(writer, nameIndex);
        WriteNotes(writer, nameIndex);

        PrefixRecord recalcId = new PrefixRecord(new RecordContext());
        recalcId.WriteTo(writer);

        if (context.Drawings() != null && context.Drawings().EnsureStore().Count != 0)
        {
            FragmentedFrame fragments = new FragmentedFrame();
            fragments.ConfigureFragments(context, context.Drawings());
            fragments.WriteFragments(writer);
        }

        if (context.FindSheetDrawingGroup() != null)
        {
            PageWriter2 pageWriter = new PageWriter2(context, 0);
            pageWriter.WriteNodes(context.FindSheetDrawingGroup());
            pageWriter.WriteTo(writer);
        }

        SharedStringWriter sharedStrings = new SharedStringWriter();
        sharedStrings.Initialize(context.StringTable);
        sharedStrings.Finish(writer, context);

        if (context.RawExtension() != null)
        {
            context.RawExtension().WriteHeader(writer);
            context.RawExtension().WriteRawRecords(writer);
        }

        // THEME record (XmlPartWriter.CreateEntryWriter, 2198): its builder needs the theme template (spr2558.akkp) and StyleXmlWriter, both out of the build; optional record on the .xls save path
#if MELLARIO_UNSETTLED_THEME_RECORD
        if (workbook.ChartOptions.IsEnabled())
        {
            ChartSheetRecord chartSheet = new ChartSheetRecord();
            chartSheet.Initialize(workbook);
            chartSheet.WriteTo(writer);
        }
#endif

        IdentifierPacket identifier = new IdentifierPacket(0, context.Workbook().Document().IsPrepared());
        identifier.WriteTo(writer);
        EmptyPacket2 end = new EmptyPacket2();
        end.WriteTo(writer);
    }

    private void WriteExtendedFormats(BinaryStreamWriter writer)
    {
        ObjectNameCollection styles = workbook.Sheets().NamedStyles();
        if (styles == null)
            return;
        if (styles.Count == 0)
            return;

        CellFormatRecords formats = workbook.Sheets().ExtendedFormats();
        int count = formats.Count;
        if (count == 0)
            return;

        for (int i = 0; i < formats.Count; i++)
        {
            CellFormat7 format = formats.GetFormat(i);
            RecordEncoder2 encoder = new RecordEncoder2();
            encoder.EncodeRecords(format, false, workbook);
            encoder.WriteTo(writer);
        }
    }

    private void WriteNamedStyles(BinaryStreamWriter writer)
    {
        ObjectNameCollection styles = workbook.Sheets().NamedStyles();
        if (styles == null)
            return;

        int count = styles.Count;
        if (count == 0)
            return;

        StringHeaderRecord header = new StringHeaderRecord(styles);
        header.WriteTo(writer);
        for (int i = 0; i < count; i++)
        {
            NamedStyle style = styles.Item(i);
            WriteNamedStyle(style, writer);
        }
    }

    private void WriteNamedStyle(NamedStyle style, BinaryStreamWriter writer)
    {
        CreateFileCommand command = new CreateFileCommand(style);
        command.WriteTo(writer);
        int count = style.Entries().Count;
        for (int i = 0; i < count; i++)
        {
            CellReference2 reference = style.Entries()[i];
            InfoPacket info = new InfoPacket(reference);
            info.WriteTo(writer);
        }
    }

    private void WriteWindowSettings(BinaryStreamWriter writer)
    {
        WorkbookOptions2 options = workbook.Document();
        if (context.UpperIndex() - context.LowerIndex() > 10)
            context.SetIndexOffset(context.UpperIndex() - 10);

        SheetViewRecord2 view = new SheetViewRecord2(context);
        view.WriteTo(writer);

        writer.WriteInt16(64);
        writer.WriteInt16(2);
        writer.WriteInt16(0);

        writer.WriteInt16(141);
        writer.WriteInt16(2);
        switch (options.SaveMode())
        {
            case ObjectType.ShowAll:
                writer.WriteInt16(0);
                break;
            case ObjectType.ShowPlaceholders:
                writer.WriteInt16(1);
                break;
            case ObjectType.HideAll:
                writer.WriteInt16(2);
                break;
            default:
                writer.WriteInt16(0);
                break;
        }

        writer.WriteInt16(34);
        writer.WriteInt16(2);
        writer.WriteInt16(options.IsReadOnly() ? 1 : 0);

        writer.WriteInt16(14);
        writer.WriteInt16(2);
        writer.WriteInt16(options.IsRecalcPending() ? 0 : 1);

        writer.WriteInt16(439);
        writer.WriteInt16(2);
        writer.WriteInt16(0);

        writer.WriteInt16(218);
        writer.WriteInt16(2);
        writer.Write(context.BookOptions());
    }

    private void WritePageRecords(BinaryStreamWriter writer, SortedRecordList2 pages, int pageIndex)
    {
        byte[] header = new byte[8];
        header[0] = 89;
        header[2] = 4;
        Array.Copy(BitConverter.GetBytes((ushort)pages.Records.Count), 0, header, 4, 2);
        Array.Copy(BitConverter.GetBytes((ushort)pageIndex), 0, header, 6, 2);
        writer.Write(header);

        for (int i = 0; i < pages.Records.Count; i++)
        {
            Packet packet = (Packet)pages.Records[i];
            if (packet.HasPayload())
            {
                PageTableBuilder builder = new PageTableBuilder();
                builder.WriteRecords(packet);
                builder.WriteTo(writer);
            }
        }
    }

    private void WriteNotes(BinaryStreamWriter writer, int nameIndex)
    {
        NamedRangeCollection cells = context.GetNamedRanges();
        for (int i = 0; i < cells.Count; i++)
        {
            CellRecord cell = cells.GetItem(i);
            CommentRecord comment = new CommentRecord(cell);
            comment.WriteTo(writer);
            if (cell.Note() != null && cell.Note() != "")
            {
                ExtendedRecord2 extended = new ExtendedRecord2();
                extended.SetSource(cell);
                extended.WriteTo(writer);
            }
        }
    }

    private void WriteNameTable(BinaryStreamWriter writer, int nameIndex)
    {
        ChunkedListPacket packet = new ChunkedListPacket(context.GetSession());
        context.rgr().CopyTo(packet.Entries);
        packet.WriteTo(writer);
    }

    private void WriteFormat(CellFormat7 format, int index, LegacyFrameHeader frame, Crc32Calculator2 crc, Hashtable fontEntries, Hashtable formatEntries)
    {
        frame.ResetBuffer();
        frame.SetFirstWord((ushort)format.Rules().Index());
        EntryCollection5 entries = frame.BuildDescriptor(format, index);
        crc.Update(frame.Payload());
        EntryCollection5 fontRuns = (EntryCollection5)fontEntries[format.Rules().Index()];
        if (fontRuns != null)
            entries.AddRange(fontRuns);
        if (entries.Count != 0)
            formatEntries[index] = entries;
    }
}
