/*
 * Serializes a chart sheet as a sequence of binary records through the BinaryStreamWriter captured
 * by the constructor. WriteChartBody drives the output: page setup, margins, an opening status
 * record, pending raw items, scale, the filter layer, axis texts, title and legend, then a closing
 * dimensions record. It also stores the extra cell entries in m_cellEntries, which the value
 * passes started by WriteValueSets use for rows beyond the worksheet's own. The static helpers
 * build standalone byte arrays for fonts and for text, data and series combinations. Series
 * properties are parsed into a key-to-bytes table and re-emitted in a fixed key order with
 * defaults.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;

/// <summary>
/// Writes the records of a chart sheet to the record stream.
/// </summary>
internal partial class SheetRecordWriter
{
    private RecordContext m_context;
    private SegmentCollection2 m_segments;
    private Worksheet2 m_worksheet;
    private BinaryStreamWriter m_writer;
    /// <summary>
    /// Cell entries returned by ConditionalRecord.abgm in WriteChartBody. Entries at positions past
    /// the worksheet's row count are written as extra rows by the primary and secondary value
    /// passes.
    /// </summary>
    private ArrayList m_cellEntries;
    /// <summary>
    /// Set once the body's opening status record is written and cleared after the closing
    /// dimensions record. It is internal and this writer is handed to PageSetupRecord, so
    /// WriteChartBody writes the closing record only if the flag is still set at the end of the
    /// body.
    /// </summary>
    internal bool isBodyOpen;
    private int m_sheetIndex;
    private Workbook2 m_workbook;

    /// <summary>
    /// Returns a buffer of 32 bytes plus two bytes per name character, with the name copied in as
    /// UTF-16. The fields written from nOffset on take 32 bytes in all: size 4, style flags 2,
    /// weight 2, script 2, underline 1, pitch 1, charset 1, a gap 1, RGB 3, a gap 1, extra 4, kind
    /// 1, start 4, count 4, options 1. The kind and options arguments keep only their low byte.
    /// </summary>
    internal static byte[] BuildFontRecord(FontFormat font, int extra, int kind, int start, int count, int options)
    {
        int nSize = font.FontName().Length;
        int recData = 32 + nSize * 2;
        byte[] buffer = new byte[recData];
        Array.Copy(Encoding.Unicode.GetBytes(font.FontName()), 0, buffer, 0, nSize * 2);
        int nOffset = nSize;
        Array.Copy(BitConverter.GetBytes(font.SizeTwips()), 0, buffer, nOffset, 4);
        nOffset += 4;
        // Style bits are OR-ed into one byte: bold 1, italic 2, any underline 4, no outline 128,
        // so a bold italic underlined font gives 7.
        if (font.IsBold())
        {
            buffer[nOffset] |= 1;
        }
        if (font.IsItalic())
        {
            buffer[nOffset] |= 2;
        }
        if (font.FontFamily() != UnderlineStyle.None)
        {
            buffer[nOffset] |= 4;
        }
        if (font.HasNoOutline())
        {
            buffer[nOffset] |= 128;
        }
        // The second flag byte always has bit 1 and adds bit 2 when the size converted at 96/72 is
        // below 6. For example, 4 gives 5.33 and sets it, while 4.5 gives exactly 6 and does not.
        buffer[nOffset + 1] = 1;
        if (font.FontSize() * 96d / 72d < 6d)
        {
            buffer[nOffset + 1] |= 2;
        }
        nOffset += 2;
        Array.Copy(BitConverter.GetBytes(font.FontWeight()), 0, buffer, nOffset, 2);
        nOffset += 2;
        buffer[nOffset] = font.ScriptKind();
        // Advances two bytes so that the byte after the script kind stays zero.
        nOffset += 2;
        // The underline code is 1, 2, 33 or 34 for the four listed styles; any other value leaves
        // the byte at 0.
        switch (font.FontFamily())
        {
            case UnderlineStyle.Single:
                buffer[nOffset] = 1;
                break;
            case UnderlineStyle.Double:
                buffer[nOffset] = 2;
                break;
            case UnderlineStyle.SingleAccounting:
                buffer[nOffset] = 33;
                break;
            case UnderlineStyle.DoubleAccounting:
                buffer[nOffset] = 34;
                break;
        }
        nOffset++;
        buffer[nOffset++] = font.PitchFamily();
        buffer[nOffset++] = font.Charset();
        nOffset++;
        Color color = font.Color();
        buffer[nOffset++] = color.R;
        buffer[nOffset++] = color.G;
        buffer[nOffset++] = color.B;
        nOffset++;
        Array.Copy(BitConverter.GetBytes(extra), 0, buffer, nOffset, 4);
        nOffset += 4;
        buffer[nOffset++] = (byte)kind;
        Array.Copy(BitConverter.GetBytes(start), 0, buffer, nOffset, 4);
        nOffset += 4;
        Array.Copy(BitConverter.GetBytes(count), 0, buffer, nOffset, 4);
        nOffset += 4;
        buffer[nOffset++] = (byte)options;
        return buffer;
    }

    /// <summary>
    /// Concatenates the text bytes (when text is present) with either the series property stream or
    /// the data bytes. Data is written only when series is null.
    /// </summary>
    internal static byte[] BuildCombinedRecord(TextRecord text, DataRecord data, SeriesRecord series)
    {
        MemoryStream stream = new MemoryStream();
        if (text != null)
        {
            byte[] textBytes = BuildTextBytes(text);
            stream.Write(textBytes, 0, textBytes.Length);
        }
        if (series != null)
        {
            WriteSeriesRecords(series, stream);
        }
        else
        {
            byte[] dataBytes = BuildDataBytes(data);
            stream.Write(dataBytes, 0, dataBytes.Length);
        }
        return stream.ToArray();
    }

    /// <summary>
    /// Repacks the record's bytes into 8: byte 0 from byte 10, byte 1 from byte 4, and byte 2 as
    /// byte 6 plus one, wrapping 255 to 0 through the byte cast. Byte 3 is 1 when bit 0 of byte 8
    /// is set, and bytes 4 to 7 copy the first four source bytes. The source must hold at least 11
    /// bytes.
    /// </summary>
    internal static byte[] BuildTextBytes(TextRecord text)
    {
        byte[] res = text.emj();
        byte[] resF = new byte[8];
        resF[0] = res[10];
        resF[1] = res[4];
        resF[2] = (byte)(res[6] + 1);
        if ((res[8] & 1) != 0)
        {
            resF[3] = 1;
        }
        Array.Copy(res, 0, resF, 4, 4);
        return resF;
    }

    /// <summary>
    /// Returns the first 10 bytes of the data record's serialized form; a shorter array makes
    /// Array.Copy throw.
    /// </summary>
    internal static byte[] BuildDataBytes(DataRecord data)
    {
        byte[] res_d = data.emj();
        byte[] resF = new byte[10];
        Array.Copy(res_d, 0, resF, 0, 10);
        return resF;
    }

    /// <summary>
    /// Gathers the series record bytes followed by each chunk's bytes so that complex property data
    /// can run across chunk boundaries. It then writes keys 384 to 423, skipping 413, each with its
    /// stored value or the given default, and finally the three header entries.
    /// </summary>
    internal static void WriteSeriesRecords(SeriesRecord series, MemoryStream stream)
    {
        ArrayList chunks = new ArrayList();
        chunks.Add(series.emj());
        if (series.zes != null)
        {
            foreach (PacketChunk chunk in series.zes)
            {
                chunks.Add(chunk.emj());
            }
        }
        Hashtable ht = ParseRecordTable(chunks);
        WriteIntEntry(stream, ht, 384, 0);
        WriteIntEntry(stream, ht, 385, 0x00ffffff);
        WriteIntEntry(stream, ht, 386, 0x10000);
        WriteIntEntry(stream, ht, 387, 0x00ffffff);
        WriteIntEntry(stream, ht, 388, 0x10000);
        WriteIntEntry(stream, ht, 389, 0x20000000);
        // Keys 390, 391 and 392 are written as defaults only when 390 is absent. When 390 is
        // present, none of the three is written, even if 391 or 392 are stored.
        if (ht[390] == null)
        {
            WriteIntEntry(stream, ht, 390, 0);
            WriteIntEntry(stream, ht, 391, 0);
            WriteIntEntry(stream, ht, 392, 0);
        }
        WriteIntEntry(stream, ht, 393, 0);
        WriteIntEntry(stream, ht, 394, 0);
        WriteIntEntry(stream, ht, 395, 0);
        WriteIntEntry(stream, ht, 396, 0);
        WriteIntEntry(stream, ht, 397, 0);
        WriteIntEntry(stream, ht, 398, 0);
        WriteIntEntry(stream, ht, 399, 0);
        WriteIntEntry(stream, ht, 400, 0);
        WriteIntEntry(stream, ht, 401, 0);
        WriteIntEntry(stream, ht, 402, 0);
        WriteIntEntry(stream, ht, 403, 0);
        WriteIntEntry(stream, ht, 404, 0);
        WriteIntEntry(stream, ht, 405, 0);
        WriteIntEntry(stream, ht, 406, 0);
        // Key 407 is the one entry in this sequence written with a length prefix, since its stored
        // value can have any size.
        WriteKeyedEntry(stream, ht, 407);
        WriteIntEntry(stream, ht, 408, 0);
        WriteIntEntry(stream, ht, 409, 0);
        WriteIntEntry(stream, ht, 410, 0);
        WriteIntEntry(stream, ht, 411, 0);
        WriteIntEntry(stream, ht, 412, 0);
        WriteIntEntry(stream, ht, 414, -1);
        WriteIntEntry(stream, ht, 415, -1);
        WriteIntEntry(stream, ht, 416, 0x20000000);
        WriteIntEntry(stream, ht, 417, 0);
        WriteIntEntry(stream, ht, 418, -1);
        WriteIntEntry(stream, ht, 419, -1);
        WriteIntEntry(stream, ht, 420, 0x20000000);
        WriteIntEntry(stream, ht, 421, 0);
        WriteIntEntry(stream, ht, 422, -1);
        WriteIntEntry(stream, ht, 423, -1);
        WriteHeaderBlock(stream, ht);
    }

    /// <summary>
    /// The key bytes 187, 1, 0, 0 read as little-endian 443. Adding 2 gives 445 and the later
    /// increment gives 446, so three boolean entries are written as 4-byte 1 or 0 values. Without
    /// key 447 they are true, true, false. With it, bit 16 drives 443, bit 4 drives 445 and bit 2
    /// drives 446; bits = 20 therefore gives true, true, false, the same as the default.
    /// </summary>
    internal static void WriteHeaderBlock(MemoryStream stream, Hashtable table)
    {
        byte[] flags = (byte[])table[447];
        byte[] trueValue = new byte[4];
        trueValue[0] = 1;
        byte[] falseValue = new byte[4];
        byte[] key = new byte[4];
        key[0] = 187;
        key[1] = 1;
        if (flags == null)
        {
            stream.Write(key, 0, 4);
            stream.Write(trueValue, 0, trueValue.Length);
            key[0] = (byte)(key[0] + 2);
            stream.Write(key, 0, 4);
            stream.Write(trueValue, 0, trueValue.Length);
            key[0]++;
            stream.Write(key, 0, 4);
            stream.Write(falseValue, 0, falseValue.Length);
            return;
        }
        int bits = BitConverter.ToInt32(flags, 0);
        stream.Write(key, 0, 4);
        byte[] value = (bits & 16) != 0 ? trueValue : falseValue;
        stream.Write(value, 0, value.Length);
        key[0] = (byte)(key[0] + 2);
        stream.Write(key, 0, 4);
        value = (bits & 4) != 0 ? trueValue : falseValue;
        stream.Write(value, 0, value.Length);
        key[0]++;
        stream.Write(key, 0, 4);
        value = (bits & 2) != 0 ? trueValue : falseValue;
        stream.Write(value, 0, value.Length);
    }

    /// <summary>
    /// Writes the 4-byte key and then the stored bytes at their full length, with no length prefix.
    /// When nothing is stored, it writes the 4-byte form of the default instead.
    /// </summary>
    internal static void WriteIntEntry(MemoryStream stream, Hashtable table, int key, int defaultValue)
    {
        byte[] value = (byte[])table[key];
        if (value == null)
        {
            value = BitConverter.GetBytes(defaultValue);
        }
        stream.Write(BitConverter.GetBytes(key), 0, 4);
        stream.Write(value, 0, value.Length);
    }

    /// <summary>
    /// Writes the key, then a 4-byte length and the bytes. An absent key gets a zero length and no
    /// data.
    /// </summary>
    internal static void WriteKeyedEntry(MemoryStream stream, Hashtable table, int key)
    {
        byte[] value = (byte[])table[key];
        stream.Write(BitConverter.GetBytes(key), 0, 4);
        if (value == null)
        {
            stream.Write(new byte[4], 0, 4);
            return;
        }
        stream.Write(BitConverter.GetBytes(value.Length), 0, 4);
        stream.Write(value, 0, value.Length);
    }

    /// <summary>
    /// Reads the first chunk as a property table. Its first 16-bit word shifted right by 4 is the
    /// definition count (0x0093 gives 9), definitions begin at byte 8 and take 6 bytes each: a
    /// 2-byte id and a 4-byte value.
    /// </summary>
    internal static Hashtable ParseRecordTable(ArrayList chunks)
    {
        Hashtable hashtable = new Hashtable();
        byte[] record = (byte[])chunks[0];
        int i = 0;
        int defCount = BitConverter.ToInt16(record, i) >> 4;
        i = i + 8;

        // Complex data begins right after the definition table, and f is the chunk it is currently
        // read from.
        int j = i + defCount * 6;
        int f = 0;

        for (int k = 0; k < defCount; k++)
        {
            int index = BitConverter.ToUInt16(record, i);
            int size = BitConverter.ToInt32(record, i + 2);

            // Without bit 0x8000 the 4 value bytes are stored directly. With it, the value is a
            // byte count, and that many bytes are pulled from position j via
            // CellFormat9.CopyChunk, which returns the next position and chunk index so that data
            // can continue into later chunks.
            if ((index & 32768) == 0)
            {
                byte[] value = new byte[4];
                Array.Copy(record, i + 2, value, 0, 4);
                // Keys keep only the low 14 bits, so id 0x8197 and id 0x0197 both map to 407.
                // Hashtable.Add throws ArgumentException if a key repeats.
                hashtable.Add(index & 16383, value);
            }
            else if (size != 0)
            {
                byte[] recBytes = new byte[size];
                int[] position = CellFormat9.CopyChunk(recBytes, j, chunks, f);
                j = position[0];
                f = position[1];
                hashtable.Add(index & 16383, recBytes);
            }

            i = i + 6;
        }

        return hashtable;
    }

    /// <summary>
    /// Stores the workbook, its rdo() context, the segments, the writer and the sheet index before
    /// calling adwo, so adwo runs with every field set here already assigned.
    /// </summary>
    internal SheetRecordWriter(Workbook2 workbook, int sheetIndex, SegmentCollection2 segments, BinaryStreamWriter writer)
    {
        m_context = workbook.rdo();
        m_segments = segments;
        m_writer = writer;
        m_workbook = workbook;
        m_sheetIndex = sheetIndex;
        adwo();
    }

    /// <summary>
    /// Writes one record per value in the property's value list, using the list index as the column
    /// and the given row. Strings become error or string records, doubles become number records,
    /// and values of any other type are skipped while the column still advances.
    /// </summary>
    private static void WriteCellValues(Worksheet2 sheet, IRecordProperties properties, int row, BinaryStreamWriter writer)
    {
        if (properties == null)
        {
            return;
        }
        // Properties whose Owner is neither Text nor Array are skipped when the unnamed check
        // holds and ReadFlagValue on their data returns false.
        if (properties.Owner() != ValueKind4.Text
            && properties.Owner() != ValueKind4.Array
            && properties.__n5feceb66ffc86f38d952786c()
            && !BinaryFieldCodec.ReadFlagValue(properties.Data(), -1, -1, sheet.Workbook()))
        {
            return;
        }
        ArrayList values = properties.__n4e07408562bedb8b60ce05c1();
        if (values == null || values.Count == 0)
        {
            return;
        }
        // One string record and one number record are refilled and written for each value, instead
        // of allocating a record per cell.
        StringRecordPacket stringRecord = new StringRecordPacket();
        NumberCellRecord numberRecord = new NumberCellRecord();
        for (int column = 0; column < values.Count; column++)
        {
            if (values[column] is string)
            {
                string text = (string)values[column];
                if (ErrorConverter.vyh(text))
                {
                    ColumnInfoRecord2 errorRecord = new ColumnInfoRecord2();
                    byte errorCode = 0;
                    // The seven-entry name table is built once into the static FunctionTable.azli
                    // and reused by later calls; the names map to indexes 0 to 6.
                    if (FunctionTable.azli == null)
                    {
                        int stringKey = 11;
                        Dictionary<string, int> errorNames = new Dictionary<string, int>(7);
                        errorNames.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 0);
                        errorNames.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 1);
                        errorNames.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 2);
                        errorNames.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 3);
                        errorNames.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 4);
                        errorNames.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 5);
                        errorNames.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 6);
                        FunctionTable.azli = errorNames;
                    }
                    int errorIndex;
                    if (FunctionTable.azli.TryGetValue(text, out errorIndex))
                    {
                        // Maps the table index to the written error code: 0 to 42, 1 to 7, 2 to
                        // 29, 3 to 0, 4 to 36, 5 to 23 and 6 to 15. Text missing from the table
                        // keeps code 0.
                        switch (errorIndex)
                        {
                            case 0:
                                errorCode = 42;
                                break;
                            case 1:
                                errorCode = 7;
                                break;
                            case 2:
                                errorCode = 29;
                                break;
                            case 3:
                                errorCode = 0;
                                break;
                            case 4:
                                errorCode = 36;
                                break;
                            case 5:
                                errorCode = 23;
                                break;
                            case 6:
                                errorCode = 15;
                                break;
                        }
                    }
                    errorRecord.WriteSizeRecordFull((ushort)column, (byte)row, (ushort)0, errorCode, false);
                    errorRecord.WriteTo(writer);
                }
                else
                {
                    stringRecord.WriteStringHeader((ushort)column, (ushort)row, (ushort)0, text);
                    stringRecord.WriteTo(writer);
                }
            }
            else if (values[column] is double)
            {
                numberRecord.achc((ushort)column, (ushort)row, 0, (double)values[column]);
                numberRecord.WriteTo(writer);
            }
        }
    }

    /// <summary>
    /// Writes the arlv values of each worksheet row, then the extra cell entries past the row count
    /// whose aohq is 2 and whose source's aokg is true. Each extra entry uses its list position as
    /// the row; with 3 rows and 5 entries, entries 3 and 4 become rows 3 and 4.
    /// </summary>
    private void WritePrimaryValues()
    {
        for (int row = 0; row < m_worksheet.Cells().Count; row++)
        {
            IRecordProperties properties = m_worksheet.Cells()[row].arlv();
            WriteCellValues(m_worksheet, properties, row, m_writer);
        }
        // When m_cellEntries is null or no longer than the row list, only the worksheet's own rows
        // are written.
        if (m_cellEntries == null || m_cellEntries.Count <= m_worksheet.Cells().Count)
        {
            return;
        }
        for (int index = m_worksheet.Cells().Count; index < m_cellEntries.Count; index++)
        {
            CellEntry entry = (CellEntry)m_cellEntries[index];
            if (entry.aohq != 2)
            {
                continue;
            }
            CellSource source = (CellSource)entry.aohp;
            if (!source.aokg())
            {
                continue;
            }
            // aohr chooses between the source's aokj and aokl properties.
            if (entry.aohr)
            {
                WriteCellValues(m_worksheet, source.aokj(), index, m_writer);
            }
            else
            {
                WriteCellValues(m_worksheet, source.aokl(), index, m_writer);
            }
        }
    }

    /// <summary>
    /// Mirrors WritePrimaryValues with arly values and the extra entries whose aokg is false, so
    /// each qualifying extra entry is written by exactly one of the two passes.
    /// </summary>
    private void WriteSecondaryValues()
    {
        for (int row = 0; row < m_worksheet.Cells().Count; row++)
        {
            IRecordProperties properties = m_worksheet.Cells()[row].arly();
            WriteCellValues(m_worksheet, properties, row, m_writer);
        }
        if (m_cellEntries == null || m_cellEntries.Count <= m_worksheet.Cells().Count)
        {
            return;
        }
        for (int index = m_worksheet.Cells().Count; index < m_cellEntries.Count; index++)
        {
            CellEntry entry = (CellEntry)m_cellEntries[index];
            if (entry.aohq != 2)
            {
                continue;
            }
            CellSource source = (CellSource)entry.aohp;
            if (source.aokg())
            {
                continue;
            }
            if (entry.aohr)
            {
                WriteCellValues(m_worksheet, source.aokj(), index, m_writer);
            }
            else
            {
                WriteCellValues(m_worksheet, source.aokl(), index, m_writer);
            }
        }
    }

    /// <summary>
    /// Writes the arma values of each worksheet row, only when the layout is a print kind; extra
    /// cell entries are not included here.
    /// </summary>
    internal void WriteCellRecords()
    {
        if (!SegmentCollection2.IsPrintKind(m_worksheet.Layout()))
        {
            return;
        }
        for (int row = 0; row < m_worksheet.Cells().Count; row++)
        {
            IRecordProperties properties = m_worksheet.Cells()[row].arma();
            WriteCellValues(m_worksheet, properties, row, m_writer);
        }
    }

    /// <summary>
    /// The passes run in this order: flag 2 and the secondary values, flag 1 and the primary
    /// values, then flag 3 and the print values. Flag 3 is written even when the print pass writes
    /// nothing.
    /// </summary>
    private void WriteValueSets()
    {
        FlagRecord flag = new FlagRecord(2);
        flag.WriteTo(m_writer);
        WriteSecondaryValues();
        flag = new FlagRecord(1);
        flag.WriteTo(m_writer);
        WritePrimaryValues();
        flag = new FlagRecord(3);
        flag.WriteTo(m_writer);
        WriteCellRecords();
    }

    /// <summary>
    /// Writes one pattern record built with ChartFlag.Secondary and the workbook's rdo context.
    /// </summary>
    private void WritePattern()
    {
        PatternRecord pattern = new PatternRecord(ChartFlag.Secondary, m_workbook.rdo());
        pattern.WriteTo(m_writer);
    }

    private void WriteEnd()
    {
        EofRecord2 eof = new EofRecord2();
        eof.WriteTo(m_writer);
    }

    /// <summary>
    /// Each Write(4147) in this class is matched by a Write(4148) in the same method, and each pair
    /// encloses a nested block. The whole body sits between the pair written here.
    /// </summary>
    private void WriteChartBody()
    {
        PageSetupRecord pageSetup = new PageSetupRecord(m_workbook, m_sheetIndex, m_worksheet, this, m_writer);
        pageSetup.aolc();
        WriteMargins();
        m_writer.Write(4147);
        StatusPacket2 status = new StatusPacket2();
        status.WriteRect(13, 0, 0, 0);
        status.WriteTo(m_writer);
        // Marks the body as open right after the opening status record, so the closing dimensions
        // record at the end can depend on it.
        isBodyOpen = true;
        if (m_worksheet.pendingItems != null)
        {
            // Pending items are raw byte arrays copied to the stream unchanged and in list order.
            for (int i = 0; i < m_worksheet.pendingItems.Count; i++)
            {
                byte[] item = (byte[])m_worksheet.pendingItems[i];
                m_writer.Write(item);
            }
        }
        pageSetup.aokv(m_worksheet.BottomBorder(), m_worksheet.LeftBorder());
        adwp();
        WriteScale();
        // The filter layer is written when its binding tracker's aojk is true, its animator is not
        // Locked, or headers are hidden. The animator's muq is first given the inverse of
        // ShowHeaders.
        if (m_worksheet.Filter().GetBindingTracker().aojk()
            || m_worksheet.Filter().GetAnimator().mur() != LockState.Locked
            || !m_worksheet.ShowHeaders())
        {
            m_worksheet.Filter().GetAnimator().muq(!m_worksheet.ShowHeaders());
            WriteLayer(m_worksheet.Filter(), true);
        }
        ConditionalRecord conditional = new ConditionalRecord(m_writer, m_workbook, m_sheetIndex, m_worksheet);
        // m_cellEntries is assigned here, before the axis texts. The value passes that read it see
        // the extra entries only when they run after this point.
        m_cellEntries = conditional.abgm();
        WriteAxisText(2);
        WriteAxisText(3);
        pageSetup.aoku();
        WriteTitle();
        if (m_worksheet.pso())
        {
            WriteLegend();
        }
        conditional.abgm(m_worksheet);
        PointValue point = m_worksheet.prv();
        // Flag bit 16 suppresses the point record, and bit 8 selects the value placed in byte 12
        // of yqk. Flags 8 write the record with 0, flags 0 write it with 1, and flags 24 write
        // nothing. The byte is changed in the point's own array.
        bool hidden = (m_worksheet.Flags() & 16) != 0;
        if (point.yqk != null && !hidden)
        {
            bool marked = (m_worksheet.Flags() & 8) != 0;
            if (marked)
            {
                point.yqk[12] = 0;
            }
            else
            {
                point.yqk[12] = 1;
            }
            StringRecord3 pointRecord = new StringRecord3();
            pointRecord.eml(point.yqk);
            pointRecord.WriteTo(m_writer);
        }
        // Writes the closing dimensions record and clears the flag only if it is still set at this
        // point.
        if (isBodyOpen)
        {
            DimensionsRecord dimensions = new DimensionsRecord();
            dimensions.WriteBounds(13, 0, 0, 0);
            dimensions.WriteTo(m_writer);
            isBodyOpen = false;
        }
        m_writer.Write(4148);
    }

    /// <summary>
    /// Writes nothing when there is no font and the index is -1; a font, when given, overrides the
    /// index with its own FontIndex. Without runs it writes the index alone. With runs it writes
    /// MergeRecord.ldy's result alone when that is not -1, and otherwise writes the plain index
    /// followed by the merge record.
    /// </summary>
    private void WriteFontIndex(FontFormat font, int index, int length, ArrayList runs)
    {
        if (font == null && index == -1)
        {
            return;
        }
        if (font != null)
        {
            index = font.FontIndex();
        }
        if (runs == null)
        {
            UInt16Packet indexRecord = new UInt16Packet(index);
            indexRecord.WriteTo(m_writer);
            return;
        }
        MergeRecord merge = new MergeRecord();
        int mergedIndex = merge.ldy(length, index, runs);
        if (mergedIndex != -1)
        {
            UInt16Packet mergedRecord = new UInt16Packet(mergedIndex);
            mergedRecord.WriteTo(m_writer);
            return;
        }
        UInt16Packet plainRecord = new UInt16Packet(index);
        plainRecord.WriteTo(m_writer);
        merge.WriteTo(m_writer);
    }

    /// <summary>
    /// Writes the legend group. A filter record is filled from the cursor when one exists, followed
    /// by view settings with reset flags, a name record, the font index and a print record, each
    /// opening one more nested block.
    /// </summary>
    private void WriteLegend()
    {
        Cursor2 cursor = m_worksheet.psf();
        FilterRecord filter = new FilterRecord();
        if (cursor != null)
        {
            filter.ayks(cursor);
        }
        filter.WriteTo(m_writer);
        m_writer.Write(4147);
        ViewSettingsRecord viewSettings = new ViewSettingsRecord(m_context);
        viewSettings.ResetFlags();
        viewSettings.WriteTo(m_writer);
        m_writer.Write(4147);
        FontFormat font = null;
        if (m_worksheet.Pivots() != null)
        {
            // The font comes from the pivots' FindLayer. With no pivots and no cursor it stays
            // null and the index is -1, so WriteFontIndex writes nothing.
            font = m_worksheet.Pivots().FindLayer();
        }
        NameRecord2 name = new NameRecord2(m_context);
        name.akic(font);
        if (m_worksheet.Pivots() != null)
        {
            name.akic(m_worksheet.Pivots().GetOwner());
        }
        name.WriteTo(m_writer);
        m_writer.Write(4147);
        WriteFontIndex(font, cursor != null ? cursor.GetIndex() : -1, 0, null);
        PrintRecord print = new PrintRecord();
        print.aiom();
        print.WriteTo(m_writer);
        m_writer.Write(4148);
        // The shape block is written only when the cursor has a shape list and that list's aojm is
        // false.
        if (cursor != null && cursor.GetShapeList() != null && !cursor.GetShapeList().aojm())
        {
            FlagRecord2 flags = new FlagRecord2(3);
            flags.WriteTo(m_writer);
            m_writer.Write(4147);
            TextRecord text = new TextRecord(m_workbook.rdo(), m_workbook.rdp());
            text.qbp(cursor.GetShapes(), false);
            text.WriteTo(m_writer);
            DataRecord data = new DataRecord(m_workbook.rdo(), m_workbook.rdp());
            data.WriteTo(m_writer);
            m_writer.Write(4148);
        }
        // These two closes end the blocks opened after the filter record and the view settings;
        // the one after the name record was closed earlier.
        m_writer.Write(4148);
        m_writer.Write(4148);
    }

    /// <summary>
    /// Writes nothing when the sheet has no title. Otherwise it writes a name record, then a nested
    /// block with the label, font index and print record. The block also holds the label text when
    /// it is not empty, an optional layer, and a closing ErrorRecord set to 1.
    /// </summary>
    private void WriteTitle()
    {
        TextBoxFormat title = m_worksheet.prt();
        if (title == null)
        {
            return;
        }
        NameRecord2 name = new NameRecord2(m_context);
        name.akic(title);
        name.WriteTo(m_writer);
        m_writer.Write(4147);
        if (!string.IsNullOrEmpty(title.BuildLabel()))
        {
            LabelRecord label = new LabelRecord(false);
            label.acha(title);
            label.WriteTo(m_writer);
            // With a non-empty label, the font index is merged against the title's entries using
            // the label length as the run length.
            WriteFontIndex(title.ResolveContent(), title.GetIndex(), title.BuildLabel().Length, title.GetEntries());
            PrintRecord print = new PrintRecord();
            print.aiom(title.data);
            print.WriteTo(m_writer);
            UnicodeStringRecord2 text = new UnicodeStringRecord2(m_context, title.BuildLabel());
            text.WriteTo(m_writer);
        }
        else
        {
            LabelRecord label = new LabelRecord(false);
            label.acha(title);
            label.WriteTo(m_writer);
            WriteFontIndex(title.ResolveContent(), title.GetIndex(), 0, null);
            PrintRecord print = new PrintRecord();
            print.aiom(title.data);
            print.WriteTo(m_writer);
        }
        // The title layer is written only when the title is not auto-named and IsLocked3 is true,
        // and it goes out as a non-primary layer.
        if (!title.GetAutoName() && title.IsLocked3())
        {
            WriteLayer(title, false);
        }
        ErrorRecord end = new ErrorRecord();
        end.avnx((byte)1);
        end.WriteTo(m_writer);
        m_writer.Write(4148);
    }

    /// <summary>
    /// Writes the merge record after ldy no matter what ldy returns, whereas WriteFontIndex writes
    /// it only when ldy returns -1.
    /// </summary>
    private void WriteMergeRuns(int length, int index, ArrayList runs)
    {
        MergeRecord merge = new MergeRecord();
        merge.ldy(length, index, runs);
        merge.WriteTo(m_writer);
    }

    private void WriteMargins()
    {
        MarginsRecord margins = new MarginsRecord(m_worksheet);
        margins.WriteTo(m_writer);
    }

    /// <summary>
    /// Builds a 12-byte record with leading bytes 100, 16, 8 and then two 16.16 fixed-point values,
    /// Scale and ScaleFactor. Each stores its fraction in the low 16 bits and its integer part in
    /// the high 16. For 1.5 the bytes are 00 80 01 00; for a whole value such as 2 the fraction
    /// stays zero.
    /// </summary>
    private void WriteScale()
    {
        byte[] record = new byte[12];
        record[0] = 100;
        record[1] = 16;
        record[2] = 8;
        int offset = 4;
        double scale = m_worksheet.Scale();
        if (scale - (int)scale != 0d)
        {
            Array.Copy(BitConverter.GetBytes((ushort)((scale - (int)scale) * 65536d)), 0, record, offset, 2);
        }
        Array.Copy(BitConverter.GetBytes((ushort)scale), 0, record, offset + 2, 2);
        offset += 4;
        scale = m_worksheet.ScaleFactor();
        if (scale - (int)scale != 0d)
        {
            Array.Copy(BitConverter.GetBytes((ushort)((scale - (int)scale) * 65536d)), 0, record, offset, 2);
        }
        Array.Copy(BitConverter.GetBytes((ushort)scale), 0, record, offset + 2, 2);
        offset += 4;
        m_writer.Write(record);
    }

    /// <summary>
    /// Uses flag kind 2 for the primary layer or when the layer is not queued, and kind 3
    /// otherwise. It then writes a nested block holding the binding tracker's text record and the
    /// animator records.
    /// </summary>
    private void WriteLayer(LayerState layer, bool primary)
    {
        FlagRecord2 flags;
        if (primary || !layer.IsQueuedFlag())
        {
            flags = new FlagRecord2(2);
        }
        else
        {
            flags = new FlagRecord2(3);
        }
        flags.UpdateFlags(layer);
        flags.WriteTo(m_writer);
        m_writer.Write(4147);
        TextRecord text = new TextRecord(m_context, m_workbook.rdp());
        text.qbp(layer.GetBindingTracker(), false);
        text.WriteTo(m_writer);
        WriteAnimator(layer.GetAnimator());
        m_writer.Write(4148);
    }

    /// <summary>
    /// Writes nothing for a null animator. Otherwise it writes the data record and at most one
    /// series record: from mut() when muk() is true, otherwise from the animator only when the data
    /// record's sqo() is true.
    /// </summary>
    private void WriteAnimator(Animator animator)
    {
        if (animator == null)
        {
            return;
        }
        DataRecord data = new DataRecord(m_context, m_workbook.rdp());
        data.sqm(animator);
        data.WriteTo(m_writer);
        if (animator.muk())
        {
            SeriesRecord series = new SeriesRecord();
            series.zet(animator.mut());
            series.WriteTo(m_writer);
            return;
        }
        if (data.sqo())
        {
            SeriesRecord series = new SeriesRecord();
            series.zeu(animator);
            series.WriteTo(m_writer);
        }
    }

    /// <summary>
    /// Writes the default text header for the axis kind, then a nested block with a name record, an
    /// empty label, a font index and a fixed trailing record.
    /// </summary>
    private void WriteAxisText(short kind)
    {
        WriteDefaultText(kind);
        NameRecord2 name = new NameRecord2(m_context);
        name.akic((LayerState)m_worksheet.Filter());
        name.WriteTo(m_writer);
        m_writer.Write(4147);
        LabelRecord label = new LabelRecord(false);
        label.WriteTo(m_writer);
        // When the filter is disabled, the filter's own content and index are used. Otherwise only
        // a numeric index is written, and it falls back to 0 when no source applies.
        if (!m_worksheet.Filter().IsEnabled())
        {
            WriteFontIndex(m_worksheet.Filter().ResolveContent(), m_worksheet.Filter().GetIndex(), 0, null);
        }
        else
        {
            int index = 0;
            AxisInfo axis = m_worksheet.Filter();
            switch (kind)
            {
                // Kind 2 prefers the filter's GetIndex when there is no content and the index is
                // not -1, and otherwise uses the first child row's sheetIndex. Kind 3 does the
                // same with amnt and the second child row.
                case 2:
                    if (axis.ResolveContent() == null && axis.GetIndex() != -1)
                    {
                        index = axis.GetIndex();
                    }
                    else if (m_worksheet.ChildRows().Count > 0)
                    {
                        ColumnBounds bounds = (ColumnBounds)m_worksheet.ChildRows()[0];
                        index = bounds.sheetIndex;
                    }
                    break;
                case 3:
                    if (axis.ResolveContent() == null && axis.amnt() != -1)
                    {
                        index = axis.amnt();
                    }
                    else if (m_worksheet.ChildRows().Count > 1)
                    {
                        ColumnBounds bounds = (ColumnBounds)m_worksheet.ChildRows()[1];
                        index = bounds.sheetIndex;
                    }
                    break;
            }
            WriteFontIndex(null, index, 0, null);
        }
        // Writes the fixed record with id 4177 and the values 8, 256, 0 and 0.
        m_writer.WriteInt16(4177);
        m_writer.WriteInt16(8);
        m_writer.WriteInt16(256);
        m_writer.Write(0);
        m_writer.WriteInt16(0);
        m_writer.Write(4148);
    }

    /// <summary>
    /// Writes id 4132 and 2 as 16-bit values, then the axis kind through the short overload.
    /// </summary>
    private void WriteDefaultText(short kind)
    {
        m_writer.WriteInt16(4132);
        m_writer.WriteInt16(2);
        m_writer.Write(kind);
    }
}
