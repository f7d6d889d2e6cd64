/*
 * Reads workbook-level binary records, such as palette, fonts, formats, styles, table styles,
 * window settings, defined names and external sheet references, into the shared parsing context.
 * Each reader first calls ReadRecordPayload, which fills the shared recordData buffer, and then
 * decodes fields at fixed byte offsets. Readers that take a run of records read the next record
 * type into headerBuffer and, at the first type that does not match, step the reader back two
 * bytes so the caller reads that type again. Font, format and style payloads are only buffered in
 * recordBlocks, PendingBlobs and BlobList, and ApplyPendingFormats turns them into objects later.
 */
using System;
using System.Collections;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class RecordParser4
{
    private void ReadSheetHeader(BinaryRecordReader reader)
    {
        ReadRecordPayload(reader);
        int columnCount = BitConverter.ToInt32(recordData, 16);
        // The column count at offset 16 is applied only when it is 65 or less; any larger value
        // leaves the sheet's column count unchanged.
        if (columnCount <= 65)
        {
            CurrentSheet.SetColumnCount(BitConverter.ToInt32(recordData, 16));
        }
        // The object flags at offset 24 are decoded only when the payload is exactly 40 bytes
        // long.
        if (recordLength == 40)
        {
            CurrentSheet.objectFlags = DecodeValue(recordData, 24);
        }
    }

    private void ReadPalette(BinaryRecordReader reader)
    {
        ReadRecordPayload(reader);
        ushort count = BitConverter.ToUInt16(recordData, 0);
        for (int i = 0; i < count; i++)
        {
            // Each colour is 4 bytes and follows the 2-byte count, so entry 0 is at offset 2 and
            // entry 1 at offset 6; entry i goes into palette slot i + 8, so the first colour fills
            // slot 8.
            int color = BitConverter.ToInt32(recordData, 4 * i + 2);
            context.Palette().SetColor(color, i + 8);
        }
    }

    private void ApplyPendingFormats(BinaryRecordReader reader)
    {
        // Conversion runs only while something is buffered, and both buffers are set to null
        // below, so a later call skips straight to reading the current record.
        if (recordBlocks != null || PendingBlobs != null)
        {
            // When no font records were buffered, default formats are added instead of fonts.
            if (recordBlocks == null)
            {
                context.Formats().AddDefaults();
            }
            else
            {
                for (int i = 0; i < recordBlocks.Count; i++)
                {
                    byte[] fontData = (byte[])recordBlocks[i];
                    this.AddFont(fontData);
                }
            }
            recordBlocks = null;

            for (int index = 0; index < PendingBlobs.Count; index++)
            {
                byte[] formatData = (byte[])PendingBlobs[index];
                CellFormat7 format = new CellFormat7(context);
                format.ParseRecord(formatData);
                context.Formats().Add(format);
                // ObjectMap is indexed in step with PendingBlobs; when the saved entry for
                // position 15 restores onto its format, font slot 0 is replaced by that format's
                // Rules().
                if (ObjectMap != null && ObjectMap[index] != null)
                {
                    bool restored = ((EntryCollection5)ObjectMap[index]).Restore(format);
                    if (restored && index == 15)
                    {
                        context.Fonts()[0] = format.Rules();
                    }
                }
            }

            if (BlobList != null)
            {
                for (int i = 0; i < BlobList.Count; i++)
                {
                    byte[] styleData = (byte[])BlobList[i];
                    ReadStyleRecord(styleData);
                }
            }
            // FinishFormats is called after the fonts, all buffered formats and the style records
            // have been added.
            context.FinishFormats();
            PendingBlobs = null;
        }
        // Once the buffers are handled, the current record is read and passed to ReadStringRecord.
        ReadRecordPayload(reader);
        ReadStringRecord(reader);
    }

    private void ReadStyleRecord(byte[] data)
    {
        int stringKey = 17;
        // The first ushort holds both the built-in flag (0x8000) and the format index (low 12
        // bits); for example, 0x8010 gives a built-in style for format 16.
        int formatIndex = BitConverter.ToUInt16(data, 0);
        int builtInFlag = formatIndex & 0x8000;
        formatIndex &= 0xFFF;
        string name = "";

        if (builtInFlag != 0)
        {
            // Byte 2 selects the built-in name, and cases 1 and 2 append byte 3 as decimal digits;
            // any value outside 0 to 9 leaves the name empty, so nothing is applied.
            switch (data[2])
            {
                case 0:
                    name = RecordTableEnumerator.b("", stringKey);
                    break;
                case 1:
                    name = RecordTableEnumerator.b("", stringKey) + data[3].ToString();
                    break;
                case 2:
                    name = RecordTableEnumerator.b("", stringKey) + data[3].ToString();
                    break;
                case 3:
                    name = RecordTableEnumerator.b("", stringKey);
                    break;
                case 4:
                    name = RecordTableEnumerator.b("", stringKey);
                    break;
                case 5:
                    name = RecordTableEnumerator.b("", stringKey);
                    break;
                case 6:
                    name = RecordTableEnumerator.b("", stringKey);
                    break;
                case 7:
                    name = RecordTableEnumerator.b("", stringKey);
                    break;
                case 8:
                    name = RecordTableEnumerator.b("", stringKey);
                    break;
                case 9:
                    name = RecordTableEnumerator.b("", stringKey);
                    break;
            }
        }
        else
        {
            if (data[2] == 0)
            {
                return;
            }
            // A nonzero byte 4 means the name is stored as UTF-16 from offset 5; otherwise each
            // byte from offset 5 is widened to a UTF-16 code unit by writing it to an even slot
            // with a zero high byte.
            if (data[4] != 0)
            {
                name = Encoding.Unicode.GetString(data, 5, data.Length - 5);
            }
            else
            {
                byte[] chars = new byte[2 * data.Length - 10];
                for (int i = 0; i < data.Length - 5; i++)
                {
                    chars[2 * i] = data[i + 5];
                }
                name = Encoding.Unicode.GetString(chars);
            }
        }

        // Only a non-empty name is applied: the format at formatIndex is added to the shared
        // strings collection and given the name as its text.
        if (name != null && name != "")
        {
            CellFormat7 format = context.Formats().ItemAt(formatIndex);
            context.GetSharedStrings().Add(format);
            format.SetText(name);
        }
    }

    private void ReadStyleRecords(BinaryRecordReader reader)
    {
        ReadRecordPayload(reader);
        // BlobList is created on first use and appended to on later calls, so style records from
        // several runs build up until ApplyPendingFormats parses them.
        if (BlobList == null)
        {
            BlobList = new ArrayList();
        }
        BlobList.Add(recordData);
        recordType = reader.ReadUInt16(headerBuffer);
        while (recordType == 659)
        {
            ReadRecordPayload(reader);
            BlobList.Add(recordData);
            recordType = reader.ReadUInt16(headerBuffer);
        }
        // The type just read did not match, so the reader steps back over its two bytes and the
        // caller reads it again.
        reader.SkipBytes(-2);
    }

    private void ReadTableStyles(BinaryRecordReader reader)
    {
        ReadRecordPayload(reader);
        ObjectNameCollection tableStyles = context.TableStyles();
        // Offsets 16 and 18 hold the character counts of two UTF-16 strings that start at offset
        // 20; with counts 5 and 3, the first string fills bytes 20 to 29 and the second starts at
        // 30.
        int tableStyleLength = BitConverter.ToUInt16(recordData, 16);
        int pivotStyleLength = BitConverter.ToUInt16(recordData, 18);
        int offset = 20;
        tableStyles.SetText(Encoding.Unicode.GetString(recordData, offset, tableStyleLength * 2));
        if (tableStyles.Text() != null)
        {
            offset += tableStyleLength * 2;
        }
        tableStyles.SetBaseName(Encoding.Unicode.GetString(recordData, offset, pivotStyleLength * 2));
        recordType = reader.ReadUInt16(headerBuffer);
        // A following record of type 2191 is read as one table style; that method does its own
        // step-back, so this path returns without one.
        if (recordType == 2191)
        {
            ReadTableStyle(reader);
            return;
        }
        reader.SkipBytes(-2);
    }

    private void ReadTableStyle(BinaryRecordReader reader)
    {
        ReadRecordPayload(reader);
        int nameLength = BitConverter.ToUInt16(recordData, 18);
        int offset = 20;
        string name = Encoding.Unicode.GetString(recordData, offset, nameLength * 2);
        int index = context.TableStyles().AddEntryPlain(name);
        NamedStyle style = context.TableStyles().Item(index);
        // Byte 12 carries two flags: the value 2 sets enabled and the value 4 sets locked.
        style.SetIsEnabled((recordData[12] & 2) != 0);
        style.SetIsLocked((recordData[12] & 4) != 0);
        EntryList6 elements = new EntryList6(style);
        style.SetEntries(elements);

        recordType = reader.ReadUInt16(headerBuffer);
        // Every directly following record of type 2192 becomes an element of this style.
        while (recordType == 2192)
        {
            this.ReadTableStyleElement(style, reader);
            recordType = reader.ReadUInt16(headerBuffer);
        }
        reader.SkipBytes(-2);
    }

    private void ReadTableStyleElement(NamedStyle style, BinaryRecordReader reader)
    {
        ReadRecordPayload(reader);
        int elementType = BitConverter.ToInt32(recordData, 12);
        int size = BitConverter.ToInt32(recordData, 16);
        int formatIndex = BitConverter.ToInt32(recordData, 20);
        // Any exception while converting the element type or adding the element is caught and
        // ignored, so that element is dropped and reading goes on.
        try
        {
            CellReference2 element = new CellReference2(style.Entries(), ContentTypeCatalog.CellErrorKindFromCode(elementType));
            element.Index = size;
            element.valueIndex = formatIndex;
            style.Entries().AddEntry(element);
        }
        catch
        {
        }
    }

    private void ReadFontRecords(BinaryRecordReader reader)
    {
        // A new list replaces recordBlocks on each call, so only the latest run of font records is
        // kept for ApplyPendingFormats.
        recordBlocks = new ArrayList();
        ReadRecordPayload(reader);
        recordBlocks.Add(recordData);
        recordType = reader.ReadUInt16(headerBuffer);
        while (recordType == 49)
        {
            ReadRecordPayload(reader);
            recordBlocks.Add(recordData);
            recordType = reader.ReadUInt16(headerBuffer);
        }
        reader.SkipBytes(-2);
    }

    private void AddFont(byte[] data)
    {
        FontInfo2 font = new FontInfo2(context, null, false);
        font.LoadFromBytes(data);
        // While there are four or fewer fonts, the index equals the current count; after that one
        // number is skipped, so counts 0 to 3 give indexes 0 to 3 and count 4 gives index 5.
        if (context.Fonts().Count <= 3)
        {
            font.Index(context.Fonts().Count);
        }
        else
        {
            font.Index(context.Fonts().Count + 1);
        }
        context.Fonts().Add(font);
    }

    private void ReadWindowSettings(BinaryRecordReader reader)
    {
        ReadRecordPayload(reader);
        // Offsets 0, 2, 4 and 6 hold the window position and size as ushorts.
        context.GetSettings().SetWindowLeft(BitConverter.ToUInt16(recordData, 0));
        context.GetSettings().SetWindowTop(BitConverter.ToUInt16(recordData, 2));
        context.GetSettings().SetWindowWidth(BitConverter.ToUInt16(recordData, 4));
        context.GetSettings().SetWindowHeight(BitConverter.ToUInt16(recordData, 6));

        // Byte 8 holds single-bit flags; the bit with value 4 is not read here.
        byte flags = recordData[8];
        context.GetSettings().SetHidden((flags & 1) != 0);
        context.GetSettings().SetMinimized((flags & 2) != 0);
        context.GetSettings().xjp((flags & 8) != 0);
        context.GetSettings().xjr((flags & 16) != 0);
        context.GetSettings().SetTabsVisible((flags & 32) != 0);

        context.SetActiveSheetIndex(BitConverter.ToUInt16(recordData, 10));
        context.SetFirstVisibleSheet(BitConverter.ToUInt16(recordData, 12));
        context.GetSettings().Padding(BitConverter.ToUInt16(recordData, 16));
    }

    /// <summary>
    /// Attaches a comment to the most recently added name, and does nothing when no names exist yet
    /// or when the comment length is zero.
    /// </summary>
    private void ReadNameComment(BinaryRecordReader reader)
    {
        ReadRecordPayload(reader);
        if (context.Names().Count <= 0)
        {
            return;
        }
        CellRecord name = context.Names().ItemAt(context.Names().Count - 1);
        int nameLength = BitConverter.ToUInt16(recordData, 12);
        int commentLength = BitConverter.ToUInt16(recordData, 14);
        if (commentLength == 0)
        {
            return;
        }

        int offset;
        // Byte 16 tells whether the name text is UTF-16; the name starts at 17 and takes
        // nameLength or twice that many bytes, and the comment's own encoding byte follows it.
        // With a 4-character UTF-16 name, the flag is at 25 and the comment text starts at 26.
        if (recordData[16] != 0)
        {
            offset = 17 + nameLength * 2;
        }
        else
        {
            offset = 17 + nameLength;
        }

        // A nonzero encoding byte means the comment is UTF-16 and takes commentLength * 2 bytes;
        // otherwise it is read as one ASCII byte per character.
        if (recordData[offset] != 0)
        {
            name.Note(Encoding.Unicode.GetString(recordData, offset + 1, commentLength * 2));
        }
        else
        {
            name.Note(Encoding.ASCII.GetString(recordData, offset + 1, commentLength));
        }
    }

    private void ReadNameRecords(BinaryRecordReader reader)
    {
        ReadRecordPayload(reader);
        ParseNameRecord();
        recordType = reader.ReadUInt16(headerBuffer);
        // Each directly following record of type 24 is parsed as a further name.
        while (recordType == 24)
        {
            ReadRecordPayload(reader);
            ParseNameRecord();
            recordType = reader.ReadUInt16(headerBuffer);
        }
        reader.SkipBytes(-2);
    }

    private void ParseNameRecord()
    {
        int stringKey = 14;
        // Every name is parsed and added before its text is checked, so names without a matching
        // text are still kept.
        CellRecord name = new CellRecord(context);
        name.Parse(recordData);
        context.Names().Add(name, false);

        string text = name.Text();
        if (text == null)
        {
            return;
        }

        string first;
        string second;
        if (text == RecordTableEnumerator.b("", stringKey))
        {
            // Index() is a 1-based sheet number, and 0 means no sheet; the print area is taken
            // only from a visible name when the sheet has none yet, so the first matching name
            // wins.
            if (name.Index() > 0 && !name.IsHidden
                && context.Sheet(name.Index() - 1).ActiveCell().PrintArea == null)
            {
                FormulaReaderDispatcher.DispatchNames(name, true, out first, out second);
                context.Sheet(name.Index() - 1).ActiveCell().PrintArea = first;
                // The changed flag is reset after the print area is set from the loaded name.
                context.Sheet(name.Index() - 1).ActiveCell().IsPrintAreaChanged = false;
            }
        }
        else if (text == RecordTableEnumerator.b("", stringKey))
        {
            // Print titles are set only when the sheet has neither title rows nor title columns;
            // DispatchNames' first output becomes the rows and its second becomes the columns.
            if (name.Index() > 0 && !name.IsHidden
                && context.Sheet(name.Index() - 1).ActiveCell().PrintTitleRows() == null
                && context.Sheet(name.Index() - 1).ActiveCell().PrintTitleColumns() == null)
            {
                FormulaReaderDispatcher.DispatchNames(name, false, out first, out second);
                context.Sheet(name.Index() - 1).ActiveCell().PrintTitleRows(first);
                context.Sheet(name.Index() - 1).ActiveCell().PrintTitleColumns(second);
                context.Sheet(name.Index() - 1).ActiveCell().IsPrintTitlesChanged = false;
            }
        }
    }

    private void ReadExternSheets(BinaryRecordReader reader)
    {
        ReadRecordPayload(reader);
        ushort count = BitConverter.ToUInt16(recordData, 0);
        for (int i = 0; i < count; i++)
        {
            // After the 2-byte count, each entry is 6 bytes: book, first sheet and last sheet, so
            // entry 1 reads offsets 8, 10 and 12.
            int book = BitConverter.ToUInt16(recordData, 6 * i + 2);
            int firstSheet = BitConverter.ToUInt16(recordData, 6 * i + 4);
            int lastSheet = BitConverter.ToUInt16(recordData, 6 * i + 6);
            // A reversed sheet range is swapped so that the first sheet is never after the last.
            if (lastSheet < firstSheet)
            {
                int temp = firstSheet;
                firstSheet = lastSheet;
                lastSheet = temp;
            }
            EntryList8 rows = Drawings.Rows();
            rows.AppendEntry(book, firstSheet, lastSheet);
        }
    }

    private void ReadExternRanges(BinaryRecordReader reader)
    {
        ReadRecordPayload(reader);
        ushort count = BitConverter.ToUInt16(recordData, 0);
        for (int i = 0; i < count; i++)
        {
            int book = BitConverter.ToUInt16(recordData, 6 * i + 2);
            int firstSheet = BitConverter.ToUInt16(recordData, 6 * i + 4);
            int lastSheet = BitConverter.ToUInt16(recordData, 6 * i + 6);
            if (lastSheet < firstSheet)
            {
                int temp = firstSheet;
                firstSheet = lastSheet;
                lastSheet = temp;
            }
            RangeCollection2 items = Drawings.Items;
            // The same entry layout as the extern sheet records is used, but the range goes to
            // Drawings.Items, and the book is passed last.
            items.AppendRange(firstSheet, lastSheet, book);
        }
    }
}
