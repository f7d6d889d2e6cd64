/*
 * Reads binary sheet records from recordStream and turns them into data on the book, its shared
 * list and its blocks. Each small reader calls ReadNextRecord to fill recordData and then takes
 * fields at fixed byte offsets, with row at offset 0 and column at offset 2. ProcessRecords walks
 * record types, dispatches the known ones, tracks nesting depth and skips other payloads by their
 * length. ReadSharedData and ReadCellRecords read ahead one type and step back two bytes so the
 * caller sees it again. WriteBlocks takes per-row entry lists, pads column gaps and passes the
 * values to the target chosen by each block.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;
namespace MellaRio.Core.Converter.Spreadsheet.Excel2007;

internal partial class SheetRecordReader
{
    #region Methods

    /// <summary>
    /// sheetsRecords is indexed in step with blocks, so entry i of one belongs to entry i of the
    /// other; null or empty lists are skipped.
    /// </summary>
    private void WriteBlocks(ArrayList[] sheetsRecords, byte sheetType)
    {
        int iRow = 0;
        while (iRow < sheetsRecords.Length)
        {
            if (sheetsRecords[iRow] != null && sheetsRecords[iRow].Count != 0)
            {
                CellBlock block = (CellBlock)blocks[iRow];
                CellBuilder builder = ReportFactory.Create(context, cellWriter);
                // The whole row is Number unless any entry has both aymq and aymp false, in which
                // case it becomes Text and the scan stops early.
                BlockState state = BlockState.Number;
                int iColumn = 0;
                // Sorting must come before the padding loop, which only fills forward from the
                // last aymn it has seen.
                sheetsRecords[iRow].Sort(new ItemKeyComparer());
                ArrayList tempArrayList = new ArrayList();

                int iRowItem = 0;
                while (iRowItem < sheetsRecords[iRow].Count)
                {
                    CellEntry6 clrColor = (CellEntry6)sheetsRecords[iRow][iRowItem];
                    if (!clrColor.aymq && !clrColor.aymp)
                    {
                        state = BlockState.Text;
                        break;
                    }
                    iRowItem++;
                }

                int iRowCount = 0;
                while (iRowCount < sheetsRecords[iRow].Count)
                {
                    CellEntry6 clrColor = (CellEntry6)sheetsRecords[iRow][iRowCount];
                    // aymn is treated as a 1-based column. With iColumn 0 and a first entry of
                    // aymn 3, two placeholders go in before its value: 0d for Number, the decoded
                    // string for Text. iColumn then becomes 3, so an entry at aymn 4 needs no
                    // padding.
                    while (iColumn < clrColor.aymn - 1)
                    {
                        if (state != BlockState.Text)
                            tempArrayList.Add(0d);
                        else
                            tempArrayList.Add(CellsColor.b("ɠ˖͈Ѕӎ֞؞ڌރ࣎஖ၚᅊዖᐎᔊᙤឞᠲᥴᩍ᭢ᱰᵴṮͷѽտٰܯ௷ฬዿᜄᡒᥒᩊᭌᱦᵫợ฻ょ᜙ᠥᤩ᩻ᮍᳫ᷹Ḳ‭Ⅷ㌯㐷䄧䈩䐯ᙛᥗᩋ᭣᭧ᱫᵡṩ⁧ㅉ㉽䑗䉟㍇㕛䭏㭉㱣㩧㯩㹶䮠⁢ⅲ㋈㍰㉠㑨㙹㝑㡉㥡㩪㭔㱣㩨㭌ᡄᥖᩎ᭠᱐ᵰṼ″⍝䙛⍟℧㑋…㙛㝣㡗㥙㩑㭫⑥ⵆ㉜⁹㙒㝤㡶㥠㩖㭘㱰㹔䩞⭰㑪㕤㙊㝒㡜㥞㭇㱘㵪ㅜ㕠㙆㝰㡴㥠⽞㡮㥖㭘㱴㉚㍄㑮㕐㙢㝊㡮㥐⭔㕆㙱㝠㡯㥢㩁㭃ᱝᵕṽ♘⡄⍦∼℺⍸㕯㙙㵥∾⡰㕠㙄㝰㡰㥬㩰㭉ᱮᱜ⍌㽪㥰㠳␖⭠㱛㥑㡚㙰㝑㡤㥰㍏᱗⅖῟㑲ㅗⱈ㍞⽠ᙹᝑ㙒㡮㝆ὒ∲㥉㡄㝊㙰ᡄ⥒ℨ ㉀㝜㡹ᑘᝂ㱔㥠ㅑ㉆㙢㝲㡋㥽ᩣⵚ㕲㑐㥠㍜㙸㝂㡞ᩢᵌṄ⍦ℨ″ⱉ㑢⽐㙳㥋㡗㝪㑈ᝊᑌᥚ╄⁡㵡㉥㝴〰ⵔῃ⡀㱤⵮Ⅲ㍯㉶㡄’ⵂṂⅆ″➒”㽑⌕㡠ℑ⅔⡤␤”㉜Ⅰⅹ⍡⅀⅚⑯≴⅚ℕ㵉㥨ⱃˋ㉨␪⁤㡛ℾ㑓～∬䵑㽠䱝㥈ᑑ㭎⌐Ṱ″ↆ″⌑⁷∪㌿ἁ⅝⅒⽊ἒ$ₙἰ(", 2));
                        iColumn++;
                    }
                    tempArrayList.Add(clrColor.aymo);
                    iColumn = clrColor.aymn;
                    iRowCount++;
                }

                // The builder receives the padded values first and the state second.
                builder.Apply(tempArrayList);
                builder.Apply(state);

                // nwc selects the target: 0 means a Cell2 whose slot is picked by sheetType 1 to
                // 3, and 2 means a BorderPalette whose slot is picked by nwd. An existing target
                // only gets the values; otherwise the new builder is attached. Any other nwc or
                // sheetType leaves the builder unused.
                if (block.nwc == 0)
                {
                    Cell2 cell = (Cell2)block.nwb;
                    if (sheetType == 1)
                    {
                        if (cell.xck() != null)
                            cell.xck().Apply(tempArrayList);
                        else
                            cell.xcl(builder);
                    }
                    else if (sheetType == 2)
                    {
                        if (cell.xcn() != null)
                            cell.xcn().Apply(tempArrayList);
                        else
                            cell.xbp(builder);
                    }
                    else if (sheetType == 3)
                    {
                        if (cell.xcp() != null)
                            cell.xcp().Apply(tempArrayList);
                        else
                            cell.xcj(builder);
                    }
                }
                else if (block.nwc == 2)
                {
                    BorderPalette palette = (BorderPalette)block.nwb;
                    if (block.nwd)
                    {
                        if (palette.aimo() != null)
                            palette.aimo().Apply(tempArrayList);
                        else
                            palette.aimg(builder);
                    }
                    else
                    {
                        if (palette.aimq() != null)
                            palette.aimq().Apply(tempArrayList);
                        else
                            palette.aimj(builder);
                    }
                }
            }
            iRow++;
        }
    }

    /// <summary>
    /// Bytes 4 and 5 are not read; the double starts at offset 6.
    /// </summary>
    private double ReadDouble(out ushort iRow, out ushort iCol)
    {
        ReadNextRecord();
        iRow = BitConverter.ToUInt16(recordData, 0);
        iCol = BitConverter.ToUInt16(recordData, 2);

        return BitConverter.ToDouble(recordData, 6);
    }

    /// <summary>
    /// The byte at offset 6 selects the returned string, and codes not listed fall through to the
    /// default case.
    /// </summary>
    private string ReadStyleName(out ushort iRow, out ushort iCol)
    {
        ReadNextRecord();
        iRow = BitConverter.ToUInt16(recordData, 0);
        iCol = BitConverter.ToUInt16(recordData, 2);
        byte errCode = recordData[6];
        switch (errCode)
        {
            case 0:
                return CellsColor.b("", 15);
            case 7:
                return CellsColor.b("", 15);
            case 15:
                return CellsColor.b("", 15);
            case 23:
                return CellsColor.b("", 15);
            case 29:
                return CellsColor.b("", 15);
            case 36:
                return CellsColor.b("", 15);
            case 42:
                return CellsColor.b("", 15);
            default:
                return CellsColor.b("", 15);
        }
    }

    private string ReadString(out ushort iRow, out ushort iColumn)
    {
        ReadNextRecord();
        iRow = BitConverter.ToUInt16(recordData, 0);
        iColumn = BitConverter.ToUInt16(recordData, 2);
        // n3 is a character count. For example, n3 = 5 with a nonzero flag byte at offset 8 reads
        // 10 bytes as UTF-16 from offset 9, while a zero flag reads 5 ASCII bytes. A count of zero
        // returns before the flag is read.
        int n3 = BitConverter.ToUInt16(recordData, 6);
        if (n3 == 0)
            return "";
        if (recordData[8] != 0)
            return Encoding.Unicode.GetString(recordData, 9, 2 * n3);
        return Encoding.ASCII.GetString(recordData, 9, n3);
    }

    private void ProcessRecords()
    {
        // The first record after the start is always read as the flags record.
        book.apjf(true);
        ReadFlags();
        int depth = 0;
        ExtraSource source = book.apkl();
        CellRecord record = new CellRecord(context, book);
        while (true)
        {
            recordType = recordStream.ReadUInt16(buffer);
            ushort type = recordType;
            // Handled cases use continue so the length-and-skip step at the bottom runs only for
            // unhandled types.
            switch (type)
            {
                case 4133:
                    ReadRecordBody(record, false);
                    continue;
                case 4146:
                    ReadCellRecord((Book2)record);
                    continue;
                case 4147:
                    // 4147 opens a level and 4148 closes one. The sequence 4147, 4147, 4148, 4148
                    // returns after the second 4148, once record has been applied to source.
                    depth++;
                    WriteEmptyRecord();
                    continue;
                case 4148:
                    WriteRowMarker();
                    depth--;
                    if (depth == 0)
                    {
                        record.atwz(source);
                        return;
                    }
                    continue;
                // Types 10 and 574 inside this section abort the read with an IOException.
                case 10:
                case 574:
                    throw new IOException(CellsColor.b("", 6));
            }
            payloadLength = recordStream.ReadUInt16(buffer);
            recordStream.SeekRelative(payloadLength);
        }
    }

    private void ReadFlags()
    {
        ReadNextRecord();
        // The low four bits of the first byte feed four separate settings; for example, 0x05 turns
        // on the first and third and turns off the other two.
        book.apkl().apgn((recordData[0] & 1) != 0);
        book.apkl().apgd((recordData[0] & 2) != 0);
        book.apkl().apgo((recordData[0] & 4) != 0);
        book.apkl().apgl((recordData[0] & 8) != 0);
    }

    private void ReadSharedData()
    {
        ReadRecordOfLength(recordType);
        ArrayList list = new ArrayList();
        // The list is assigned to the book before it is filled, so every record appended below is
        // visible through apgr.
        book.apgr = list;
        list.Add(recordData);
        while (true)
        {
            recordType = recordStream.ReadUInt16(buffer);
            ushort type = recordType;
            // Only an unbroken run of 2129, 2132 and 2133 records is gathered; the first other
            // type ends the run.
            if (type != 2129 && type != 2132 && type != 2133)
                break;
            ReadRecordOfLength(recordType);
            list.Add(recordData);
        }
        // Steps back over the type that ended the run so the next reader starts on it.
        recordStream.SeekRelative(-2);
    }

    private void ReadCellRecords()
    {
        // The caller has already read a type, so rewinding lets the loop read it again.
        recordStream.SeekRelative(-2);
        int blockLength = 0;
        while (true)
        {
            recordType = recordStream.ReadUInt16(buffer);
            ushort type = recordType;
            if (type == 2129)
            {
                blockLength = recordStream.ReadUInt16(buffer);
                // After the length, 4 skipped bytes and the 2-byte inner type make 6 consumed
                // bytes, so skipping blockLength - 6 lands at the end of the block.
                recordStream.SeekRelative(4);
                recordType = recordStream.ReadUInt16(buffer);
                ushort innerType = recordType;
                if (innerType == 10 || innerType == 574)
                    throw new IOException(CellsColor.b("", 3));
                if (innerType == 4192)
                    ReadRangeEntry(pendingItems);
                else
                    recordStream.SeekRelative(blockLength - 6);
            }
            else if (type >= 2130 && type <= 2133)
            {
                // Types 2130 to 2133 are skipped whole.
                payloadLength = recordStream.ReadUInt16(buffer);
                recordStream.SeekRelative(payloadLength);
            }
            else
            {
                // Any other type ends the run and is un-read for the caller.
                recordStream.SeekRelative(-2);
                return;
            }
        }
    }

    private void ReadRangeEntry(ArrayList list)
    {
        ReadNextRecord();
        ChangeEntry entry = new ChangeEntry(book, 0, false);
        // Five consecutive 16-bit fields are read. The one at offset 4 goes to ike, ahead of ikc
        // and ikd at offsets 6 and 8.
        entry.ika = BitConverter.ToUInt16(recordData, 0);
        entry.ikb = BitConverter.ToUInt16(recordData, 2);
        entry.ike = BitConverter.ToUInt16(recordData, 4);
        entry.ikc = BitConverter.ToUInt16(recordData, 6);
        entry.ikd = BitConverter.ToUInt16(recordData, 8);
        list.Add(entry);
    }

    private int ReadIndex()
    {
        ReadNextRecord();
        int index = BitConverter.ToUInt16(recordData, 0);
        // 65535 is mapped to index 0, so callers get 0 for both values.
        if (index == 65535)
            index = 0;
        return index;
    }
    #endregion Methods
}
