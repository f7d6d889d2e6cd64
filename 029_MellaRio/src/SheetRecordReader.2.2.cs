/*
 * Finishes reading one nested record block from a sheet's binary stream into book and then
 * post-processes what was collected. ProcessRecord reads a position record, then loops over typed
 * records and hands each to a reader working on the currently selected format, tracking nesting
 * depth until the outer block closes. WriteRecords settles the CellChar kind, promoting line or
 * column groupings to stock variants from the series and group counts. It then adjusts series and
 * axes, pushes border flags or a merged CellRecord onto each series range, and calls LayoutRows to
 * number blocks. The remaining helpers look up fonts and change entries by index and extract
 * length-checked payloads.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
namespace MellaRio.Core.Converter.Spreadsheet.Excel2007;

internal partial class SheetRecordReader
{
    /// <summary>
    /// Post-processes what the readers collected into book: it settles the kind, then adjusts
    /// series, axes and borders, numbers blocks, and finally records change state.
    /// </summary>
    private void WriteRecords()
    {
        // When no record is pending, the two book sub-objects are marked Modified and reset with
        // false before anything else runs.
        if (!hasPendingRecord)
        {
            book.apkb().nyv().lke(ChangeKind.Modified);
            book.apkb().nyt().ailu(false);
        }

        // The starting kind comes from the group returned by afqy(false). The branches below
        // replace it with a stock variant only when the series count (apjx) and group count match
        // one of three shapes.
        CellChar kind = book.apjw().afqy(false).qpi();
        int groupCount = book.apjw().Count;

        // Example: 3 series, one group of kind Line, and a first aphg entry that passes qpo give
        // StockHighLowClose; any other mix keeps kind unchanged.
        if (book.apjx().Count == 3 && groupCount == 1 && kind == CellChar.Line)
        {
            if (book.aphg.afqy(0).qpo())
            {
                kind = CellChar.StockHighLowClose;
            }
        }
        else if (book.apjx().Count == 4)
        {
            // With 4 series, a single Line group passing qpw becomes StockOpenHighLowClose. Two
            // groups where only the second passes qpm, the first is Column and the second is Line
            // become StockVolumeHighLowClose.
            if (groupCount == 1)
            {
                if (kind == CellChar.Line && book.apjw().afqy(0).qpw())
                {
                    kind = CellChar.StockOpenHighLowClose;
                }
            }
            else if (groupCount == 2
                && !book.apjw().afqy(0).qpm()
                && book.apjw().afqy(1).qpm()
                && kind == CellChar.Column
                && book.apjw().afqy(1).qpi() == CellChar.Line)
            {
                kind = CellChar.StockVolumeHighLowClose;
            }
        }
        else if (book.apjx().Count == 5)
        {
            // With 5 series the same two-group Column-plus-Line shape is required, and the second
            // group must also pass qpw, giving StockVolumeOpenHighLowClose.
            if (groupCount == 2
                && !book.apjw().afqy(0).qpm()
                && book.apjw().afqy(1).qpm()
                && kind == CellChar.Column
                && book.apjw().afqy(1).qpi() == CellChar.Line
                && book.apjw().afqy(1).qpw())
            {
                kind = CellChar.StockVolumeOpenHighLowClose;
            }
        }

        // The kind is stored after all three checks, so one value, original or promoted, reaches
        // book.
        book.apjf(kind);

        // Only series where both xck and xbq return non-null get acup called on their xbq object.
        foreach (Cell2 series in book.apjx())
        {
            if (series.xck() != null && series.xbq() != null)
            {
                series.xbq().acup();
            }
        }

        // Runs only when apjt is non-null and non-empty. Each border from apjs not already on the
        // secondary axis has its nested ajtu object set to Secondary, while the border itself is
        // set to Primary.
        if (book.apjt() != null && book.apjt().Count != 0)
        {
            foreach (BorderSettings border in book.apjs())
            {
                if (border.foa() != AxisKind2.Secondary)
                {
                    border.fng().ajtu().zlm(AxisKind2.Secondary);
                    border.flw(AxisKind2.Primary);
                }
            }
        }

        // With no active section and no flag bits set, this whole block is skipped.
        if (activeSection != null || flags != 0)
        {
            // The two entryMap slots are folded into one record. If a record already exists, their
            // nvx bits are OR-ed into it; otherwise the first non-null slot becomes the record.
            // Example: activeSection null, slot 0 nvx 1 and slot 1 nvx 4 give record = slot 0 with
            // nvx 5.
            CellRecord record = activeSection;
            if (entryMap != null)
            {
                if (entryMap[0] != null)
                {
                    if (record != null)
                    {
                        record.atxc().nvx |= ((CellRecord)entryMap[0]).atxc().nvx;
                    }
                    else
                    {
                        record = (CellRecord)entryMap[0];
                    }
                }
                if (entryMap[1] != null)
                {
                    if (record != null)
                    {
                        record.atxc().nvx |= ((CellRecord)entryMap[1]).atxc().nvx;
                    }
                    else
                    {
                        record = (CellRecord)entryMap[1];
                    }
                }
            }

            // Only blocks with nwc 0 are handled. Because index counts all blocks, it is the
            // block's position in blocks, and that position is what columnFormats entries are
            // matched against.
            for (int index = 0; index < blocks.Count; index++)
            {
                CellBlock block = (CellBlock)blocks[index];
                if (block.nwc != 0)
                {
                    continue;
                }

                Cell2 cell = (Cell2)block.nwb;
                bool skipped = false;
                if (columnFormats != null)
                {
                    // A block is skipped when some columnFormats entry has nvu equal to its index
                    // and nvv equal to 65535.
                    for (int formatIndex = 0; formatIndex < columnFormats.Count; formatIndex++)
                    {
                        CharData format = (CharData)columnFormats[formatIndex];
                        if (format.nvu == index && format.nvv == 65535)
                        {
                            skipped = true;
                            break;
                        }
                    }
                }
                if (skipped)
                {
                    continue;
                }

                RangeFormat range = cell.xcy();
                // A merged record takes precedence: it is applied to the range with -1 and
                // columnFormats, and the flag bits are then ignored for that block.
                if (record != null)
                {
                    record.atwz(range, -1, columnFormats);
                    continue;
                }

                // Without a record, flag bits 1, 2, 16 and 32 turn on the left, right, top and
                // bottom sides. A side whose bit is clear is not touched. Example: flags 17 sets
                // Left and Top.
                bool enabled = (flags & 1) != 0;
                if (enabled)
                {
                    range.ocl(BorderSide.Left, enabled);
                }
                enabled = (flags & 2) != 0;
                if (enabled)
                {
                    range.ocl(BorderSide.Right, enabled);
                }
                enabled = (flags & 16) != 0;
                if (enabled)
                {
                    range.ocl(BorderSide.Top, enabled);
                }
                enabled = (flags & 32) != 0;
                if (enabled)
                {
                    range.ocl(BorderSide.Bottom, enabled);
                }
            }
        }

        // pendingCount2 is copied to book even when it is zero, but rows are laid out only when it
        // is non-zero.
        book.apin = pendingCount2;
        if (pendingCount2 != 0)
        {
            LayoutRows();
        }

        // When the CharTests check on apjv passes, apla is reset to None only if isDirty is false,
        // and is then handed to aplg through lkq.
        if (CharTests.ofi(book.apjv()))
        {
            if (!isDirty)
            {
                book.apla().lke(ChangeKind.None);
            }
            book.aplg().lkq(book.apla());
        }
    }

    /// <summary>
    /// Numbers blocks in two passes: all nwc 0 blocks first, then nwc 1 blocks, each pass in list
    /// order. Blocks with other nwc values get no number. A block's nwh, when present, receives its
    /// number.
    /// </summary>
    private void LayoutRows()
    {
        int rowIndex = 0;
        for (int blockIndex = 0; blockIndex < blocks.Count; blockIndex++)
        {
            CellBlock block = (CellBlock)blocks[blockIndex];
            if (block.nwc != 0)
            {
                continue;
            }
            if (block.nwh != null)
            {
                block.nwh.ttl(rowIndex);
            }
            rowIndex++;
        }

        // nwc 1 values get an index relative to the series count. Example: 3 series and 3 nwc 0
        // blocks numbered 0 to 2; the next nwc 1 block gets row 3 and value index 3 - 3 = 0.
        int offset = book.apjx().Count;
        for (int blockIndex = 0; blockIndex < blocks.Count; blockIndex++)
        {
            CellBlock block = (CellBlock)blocks[blockIndex];
            if (block.nwc != 1)
            {
                continue;
            }
            if (block.nwh != null)
            {
                block.nwh.ttl(rowIndex);
            }
            CellValue3 value = (CellValue3)block.nwb;
            value.awiq(rowIndex - offset);
            rowIndex++;
        }
    }

    /// <summary>
    /// The first record supplies the secondary flag from byte 0, and four 16-bit values at offsets
    /// 2, 6, 10 and 14, which are passed to qna as left, top, width and height.
    /// </summary>
    private void ProcessRecord()
    {
        int fontIndex;
        ExcelFont font;
        ushort type;
        byte axisType;
        ChangeEntry entry;

        ReadNextRecord();
        bool secondary = recordData[0] == 1;
        int left = BitConverter.ToInt16(recordData, 2);
        int top = BitConverter.ToInt16(recordData, 6);
        int width = BitConverter.ToInt16(recordData, 10);
        int height = BitConverter.ToInt16(recordData, 14);
        book.apkb().qna(left, top, width, height);

        // format is the target chosen by the latest 4125 record, and most handlers write into it.
        // color and colorSet come from 4126 and feed the 4134 font check. depth counts open 4147
        // blocks.
        CellFormat15 format = null;
        int depth = 0;
        Color color = Color.Empty;
        bool colorSet = true;
        CellRecord record = null;

        // Each iteration reads a 16-bit type. Unknown types read a 16-bit length and skip that
        // many bytes so the stream stays aligned on the next type.
        while (true)
        {
            recordType = recordStream.ReadUInt16(buffer);
            type = recordType;
            switch (type)
            {
                // Types 10 and 574 abort the read with an IOException.
                case 10:
                case 574:
                    throw new IOException(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 13));
                case 2134:
                    ApplyFont(format);
                    break;
                case 2135:
                    record = ReadCell(format, false);
                    if (record.atxc() != null)
                    {
                        record.atwz(format, format.xiu(), pendingItems);
                    }
                    break;
                // Payloads of this type are kept only at depth 2, appended to format.xfs, which is
                // created on demand. At other depths the record is skipped by its length.
                case 2206:
                    if (depth != 2)
                    {
                        payloadLength = recordStream.ReadUInt16(buffer);
                        recordStream.SeekRelative(payloadLength);
                        break;
                    }
                    if (format.xfs == null)
                    {
                        format.xfs = new ArrayList();
                    }
                    format.xfs.Add(ExtractPayload());
                    break;
                case 4116:
                    ReadFormat(secondary);
                    break;
                // Selects the format for the records that follow. Values 0 and 1 each pick between
                // two book formats depending on secondary, and 2 picks apkh. Color state is reset
                // so an earlier color does not carry over.
                case 4125:
                    ReadNextRecord();
                    colorSet = true;
                    color = Color.Empty;
                    axisType = recordData[0];
                    switch (axisType)
                    {
                        case 0:
                            format = !secondary ? book.apkd() : book.apkg();
                            break;
                        case 1:
                            format = !secondary ? book.apke() : book.apkf();
                            break;
                        case 2:
                            format = book.apkh();
                            break;
                    }
                    format.xig(true);
                    break;
                case 4126:
                    color = ReadColor(format, out colorSet);
                    break;
                case 4127:
                    WriteNumericCell(format);
                    break;
                case 4128:
                    ReadFlagBits(format);
                    break;
                case 4129:
                    ReadRecord(format);
                    break;
                case 4133:
                    record = new CellRecord(context, book);
                    ReadRecordBody(record, true);
                    if (record.atxd() != null)
                    {
                        record.atwz(book, secondary);
                    }
                    break;
                // A font index of -1 leaves the format untouched. Otherwise the index is set, qmb
                // records whether a change entry with that index exists, and the color is applied
                // only when MatchesStyle reports a mismatch.
                case 4134:
                    fontIndex = ReadIndex();
                    if (fontIndex != -1)
                    {
                        format.xhx().qly(fontIndex);
                        entry = FindItem(fontIndex);
                        format.xhx().qmb(!(entry == null));
                        font = LookupStyle(fontIndex);
                        if (!MatchesStyle(font, color))
                        {
                            format.xhx().qlv().SetColor(color);
                        }
                    }
                    break;
                // The method returns only when an end record brings depth back to zero, so begin
                // and end types must pair up for the loop to finish.
                case 4147:
                    depth++;
                    WriteEmptyRecord();
                    break;
                case 4148:
                    WriteRowMarker();
                    depth--;
                    if (depth == 0)
                    {
                        return;
                    }
                    break;
                case 4149:
                    ReadHeader();
                    break;
                case 4174:
                    ReadText(format);
                    break;
                case 4175:
                    ReadShape((Book2)book.apkb(), !secondary);
                    break;
                case 4194:
                    ReadSheetFlags(format);
                    break;
                default:
                    payloadLength = recordStream.ReadUInt16(buffer);
                    recordStream.SeekRelative(payloadLength);
                    break;
            }
        }
    }

    /// <summary>
    /// Reads the next record and returns the bytes after a 16-byte header whose 32-bit length sits
    /// at offset 12. Example: 40 bytes of data allow a length up to 24; 25, or a negative length,
    /// throws IOException.
    /// </summary>
    private byte[] ExtractPayload()
    {
        ReadNextRecord();
        int length = BitConverter.ToInt32(recordData, 12);
        if (length < 0 || length > recordData.Length - 16)
        {
            throw new IOException();
        }
        byte[] payload = new byte[length];
        Array.Copy(recordData, 16, payload, 0, length);
        return payload;
    }

    /// <summary>
    /// With a non-empty color, the font matches only if its color equals that color. With an empty
    /// color, a color index of -1 or above 56 counts as a match, so index 8 does not.
    /// </summary>
    internal static bool MatchesStyle(ExcelFont font, Color color)
    {
        if (!color.IsEmpty)
        {
            Color current = font.GetColor();
            return current.Equals(color);
        }
        if (font.GetColorIndex() == -1)
        {
            return true;
        }
        return font.GetColorIndex() > 56;
    }

    private ExcelFont LookupStyle(int index)
    {
        return context.ffh(index);
    }

    /// <summary>
    /// Linear search over apls that returns the first entry whose ikd equals index, or null if none
    /// does.
    /// </summary>
    private ChangeEntry FindItem(int index)
    {
        foreach (ChangeEntry entry in book.apls())
        {
            if (entry.ikd == index)
            {
                return entry;
            }
        }
        return null;
    }
}
