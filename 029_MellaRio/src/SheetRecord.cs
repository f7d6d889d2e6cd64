/*
 * Holds a record built around a 16-bit options word of bit flags, a separate flags byte, a source
 * path, and either a list of cached entry values or, when bit 32768 of options is set, a
 * consolidated byte block with a list of cell references. Query and setter pairs read and change
 * single bits or fixed bit combinations of options, and several state predicates combine a masked
 * value of options with HasEntries. Serialization happens in two steps. A Measure method first
 * computes the byte count for a list, and a buffer of that size is then filled by WriteEntries.
 * WriteEntries uses static writers that each emit a code byte, a zero byte, a two-byte payload
 * size and the payload. WriteTo picks the output by state, and BuildLabels and BuildTable produce
 * arrays of label objects for numeric, date and time groupings from fixed texts returned by
 * RecordTableEnumerator.b.
 */
using System;
using System.Collections;
using System.Globalization;
using MellaRio.Core.Converter.Spreadsheet.PivotTable;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetRecord
{
    /// <summary>
    /// The <see cref="PivotCache2" /> object containing the cache definition.
    /// </summary>
    private PivotCache2 owner;

    /// <summary>
    /// The full path of the file containing the cache.
    /// </summary>
    internal string path;

    /// <summary>
    /// The value of the options field of this record.
    /// </summary>
    internal ushort options;

    /// <summary>
    /// The cached elements; each contains either a boolean, double, int, short, date or string value.
    /// </summary>
    internal ArrayList entries;

    /// <summary>
    /// A string value containing the worksheet/Range reference details.
    /// </summary>
    internal string linkPath;

    /// <summary>
    /// The binary data stored using cache records when the cache source is consolidated.
    /// </summary>
    internal byte[] consolidatedData;

    /// <summary>
    /// A list of <see cref="CellReference3" /> objects.
    /// </summary>
    internal ArrayList cellRecords;

    /// <summary>
    /// The value of the id field of this record.
    /// </summary>
    internal ushort cacheId;

    /// <summary>
    /// The total number of records in the cache.
    /// </summary>
    internal int recordCount;

    /// <summary>
    /// The number of unique fields in the cache.
    /// </summary>
    internal int fieldCount;

    /// <summary>
    /// The data range of the pivot cache.
    /// </summary>
    internal PivotRange range;

    /// <summary>
    /// The number of strings of this cache.
    /// </summary>
    internal int stringCount;

    /// <summary>
    /// The value of the isMAC bit of the options field.
    /// </summary>
    internal bool isMac;

    /// <summary>
    /// Indicates whether the pivot cache currently has formulas.
    /// </summary>
    internal bool hasFormulas;

    /// <summary>
    /// A byte representing a collection of one-bit flags.
    /// </summary>
    private byte flags;

    /// <summary>
    /// Gets the pivot cache object corresponding to this record.
    /// </summary>
    internal PivotCache2 GetOwner()
    {
        return this.owner;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SheetRecord" /> class.
    /// </summary>
    internal SheetRecord(PivotCache2 owner)
    {
        // Options start as 1025, bits 1024 and 1. Bit 1 makes IsSelected true, and none of the
        // bits in mask 2464 is set, so IsReady, IsFinalized, IsDetached and IsDraft all return
        // false.
        this.owner = owner;
        this.options = 1025;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SheetRecord" /> class.
    /// </summary>
    /// <param name="owner">The <see cref="PivotCache2" /></param>
    /// <param name="path">The full path to the associated data source</param>
    /// <param name="network">If true, the data provider is in a network share/server.</param>
    internal SheetRecord(PivotCache2 owner, string path, bool network)
    {
        // A null or empty path is rejected before any field is assigned, so this constructor never
        // stores an empty path.
        int key = 4;
        if (path == null || path == "")
        {
            throw new CriteriaException(StatusCode.InvalidArgument, RecordTableEnumerator.b("", key));
        }
        this.owner = owner;
        // True gives 1025 (bit 1, IsSelected true) and false gives 1026 (bit 2 instead), the same
        // either-or choice that SetSelected makes.
        if (network)
        {
            this.options = 1025;
        }
        else
        {
            this.options = 1026;
        }
        this.path = path;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SheetRecord" /> class.
    /// </summary>
    /// <param name="owner">The <see cref="PivotCache2" /> </param>
    /// <param name="path">The full path to the associated data source. </param>
    /// <param name="networkLinkPath">The full path to the network data.</param>
    internal SheetRecord(PivotCache2 owner, string path, string networkLinkPath)
    {
        int key = 17;
        if (path == null || path == "")
        {
            throw new CriteriaException(StatusCode.InvalidArgument, RecordTableEnumerator.b("", key));
        }
        this.owner = owner;
        // 33829 is 32768 + 1024 + 32 + 4 + 1. Bit 32768 makes IsReadOnly true, so MeasureTotal and
        // WriteTo take the consolidated-data path, and bit 32 makes IsHighlighted true.
        // cellRecords is created here because that path iterates it. consolidatedData is not
        // assigned here, yet both methods read its Length, so it must be set before either is
        // called.
        this.options = 33829;
        this.path = path;
        this.linkPath = networkLinkPath;
        this.cellRecords = new ArrayList();
    }

    /// <summary>
    /// True only when all four bits of mask 2464 (2048, 256, 128 and 32) are set, and then only if
    /// HasEntries is true. Example: options 1025 | 2464 = 3489 masks back to 2464, so the result is
    /// whatever HasEntries returns.
    /// </summary>
    internal bool IsReady()
    {
        if ((this.options & 2464) == 2464)
        {
            return this.HasEntries();
        }
        return false;
    }

    /// <summary>
    /// With consolidatedData present, sets the workbook's formula source to the owner for one
    /// EncodeBytes call and then sets it back to null; without it, linkPath is returned as stored.
    /// Any exception in that sequence also yields linkPath.
    /// </summary>
    internal string ReadText()
    {
        string result;
        try
        {
            if (this.consolidatedData != null)
            {
                WorkbookContext context = this.owner.Workbook.Document;
                context.SetFormulaSource(this.owner);
                string text = context.rfp().EncodeBytes(0, this.consolidatedData, 0, 0, false);
                context.SetFormulaSource(null);
                result = text;
            }
            else
            {
                result = this.linkPath;
            }
        }
        catch
        {
            result = this.linkPath;
        }
        return result;
    }

    internal bool IsSelected()
    {
        return (this.options & 1) != 0;
    }

    /// <summary>
    /// 65532 clears bits 1 and 2, so exactly one of them is set afterwards: true leaves bit 1 and
    /// false leaves bit 2. Example: 1026 with true becomes 1024 | 1 = 1025.
    /// </summary>
    internal void SetSelected(bool value)
    {
        if (value)
        {
            this.options &= 65532;
            this.options |= 1;
            return;
        }
        this.options &= 65532;
        this.options |= 2;
    }

    internal bool IsExpanded()
    {
        return (this.options & 512) != 0;
    }

    /// <summary>
    /// Available means bit 128 and bit 2048 are both clear.
    /// </summary>
    internal bool IsAvailable()
    {
        if (this.IsDeleted())
        {
            return false;
        }
        return !this.IsProtected();
    }

    internal bool IsHighlighted()
    {
        return (this.options & 32) != 0;
    }

    /// <summary>
    /// True sets bits 32 and 256 (288). False clears bits 32 and 64 (65439 is every bit but 96) and
    /// leaves 256 set. Example: 1025 becomes 1313 with true and then 1281 with false, not 1025
    /// again.
    /// </summary>
    internal void SetActive(bool value)
    {
        if (value)
        {
            this.options |= 288;
            return;
        }
        this.options &= 65439;
    }

    internal bool IsMarked()
    {
        return (this.options & 64) != 0;
    }

    /// <summary>
    /// True sets bits 32, 64 and 256 (352). False clears only bit 64 (65471), so after
    /// SetPinned(false) on a pinned record IsActiveOnly becomes true.
    /// </summary>
    internal void SetPinned(bool value)
    {
        if (value)
        {
            this.options |= 352;
            return;
        }
        this.options &= 65471;
    }

    /// <summary>
    /// Tests three bits at once: 32 and 256 set and 64 clear. Example: options 1313 masks to 288,
    /// giving true; 1377 masks to 352, giving false.
    /// </summary>
    internal bool IsActiveOnly()
    {
        return (this.options & 352) == 288;
    }

    /// <summary>
    /// Only true has an effect: it clears 64 and sets 32 and 256, which makes IsActiveOnly true.
    /// False leaves options unchanged.
    /// </summary>
    internal void UpdateVisibility(bool value)
    {
        if (value)
        {
            this.options &= 65471;
            this.options |= 288;
        }
    }

    /// <summary>
    /// Bit 128 is also part of the 2464 state mask, so SetDeleted can change what IsDraft, IsReady
    /// and the other state predicates return.
    /// </summary>
    internal bool IsDeleted()
    {
        return (this.options & 128) != 0;
    }

    internal void SetDeleted(bool value)
    {
        if (value)
        {
            this.options |= 128;
            return;
        }
        this.options &= 65407;
    }

    internal bool IsProtected()
    {
        return (this.options & 2048) != 0;
    }

    /// <summary>
    /// True sets bits 2048 and 256 (2304), and false clears only 2048 (63487), so bit 256 survives.
    /// Example: from 1025, true gives 3329, whose masked value 2304 makes IsFinalized true; false
    /// then gives 1281.
    /// </summary>
    internal void SetProtected(bool value)
    {
        if (value)
        {
            this.options |= 2304;
            return;
        }
        this.options &= 63487;
    }

    /// <summary>
    /// Outside the finalized state editing is always allowed; inside it, HasEntries decides.
    /// </summary>
    internal bool CanEdit()
    {
        if (this.IsFinalized())
        {
            return this.HasEntries();
        }
        return true;
    }

    internal bool IsLockedFlag()
    {
        return (this.options & 8) != 0;
    }

    /// <summary>
    /// Bit 32768 switches MeasureTotal and WriteTo to the consolidated data and the cell records.
    /// </summary>
    internal bool IsReadOnly()
    {
        return (this.options & 32768) != 0;
    }

    internal void SetReadOnly(bool value)
    {
        if (value)
        {
            this.options |= 32768;
            return;
        }
        this.options &= 32767;
    }

    /// <summary>
    /// Bit 16 makes WriteTo write range.groupItems and the range bounds instead of the plain
    /// entries.
    /// </summary>
    internal bool IsCollapsed()
    {
        return (this.options & 16) != 0;
    }

    internal void SetCollapsed(bool value)
    {
        if (value)
        {
            this.options |= 16;
            return;
        }
        this.options &= 65519;
    }

    /// <summary>
    /// IsFinalized, IsDetached, IsDraft and IsReady each compare the same 2464-masked value with a
    /// different exact number (2304, 288, 128, 2464), so at most one of them can hold at a time.
    /// </summary>
    internal bool IsFinalized()
    {
        return (this.options & 2464) == 2304;
    }

    internal bool IsDetached()
    {
        return (this.options & 2464) == 288;
    }

    internal bool IsDraft()
    {
        return (this.options & 2464) == 128;
    }

    /// <summary>
    /// True when the masked state is none of 288, 128 and 2304, so both zero and the full
    /// combination 2464 allow saving. Example: a fresh 1025 masks to 0, so CanSave returns true.
    /// </summary>
    internal bool CanSave()
    {
        if (this.IsDetached())
        {
            return false;
        }
        if (this.IsDraft())
        {
            return false;
        }
        return !this.IsFinalized();
    }

    /// <summary>
    /// In the finalized and detached states the answer comes from HasEntries; in every other state
    /// it is true.
    /// </summary>
    internal bool HasPendingChanges()
    {
        if (this.IsFinalized() || this.IsDetached())
        {
            return this.HasEntries();
        }
        return true;
    }

    /// <summary>
    /// Dirty and open live in the separate flags byte, as bits 16 and 1, not in options.
    /// </summary>
    internal bool IsDirty()
    {
        return (this.flags & 16) != 0;
    }

    /// <summary>
    /// Clearing uses 239, every bit but 16, so bit 1 used by SetOpen is kept.
    /// </summary>
    internal void SetDirty(bool value)
    {
        if (value)
        {
            this.flags |= 16;
            return;
        }
        this.flags &= 239;
    }

    /// <summary>
    /// Returns true as soon as any entry is null or has a null Payload. When there is no such
    /// entry, or entries is null, the result falls back to bit 1 of flags, set by SetOpen. Example:
    /// one entry with Payload 5.0 and flags 0 gives false.
    /// </summary>
    internal bool HasEntries()
    {
        if (this.entries != null)
        {
            for (int i = 0; i < this.entries.Count; i++)
            {
                // The cast requires each element to be a SharedState or null; any other type
                // throws InvalidCastException.
                SharedState entry = (SharedState)this.entries[i];
                if (entry == null || entry.Payload == null)
                {
                    return true;
                }
            }
        }
        return (this.flags & 1) != 0;
    }

    internal void SetOpen(bool value)
    {
        if (value)
        {
            this.flags |= 1;
            return;
        }
        this.flags &= 254;
    }

    /// <summary>
    /// HasEntries must hold first. A null entries list then counts as single; otherwise exactly one
    /// element is required.
    /// </summary>
    internal bool HasSingleEntry()
    {
        if (!this.HasEntries())
        {
            return false;
        }
        if (this.entries == null)
        {
            return true;
        }
        return this.entries.Count == 1;
    }

    /// <summary>
    /// Adds, per entry, the byte count returned by the writer used for its type: 4 for null or a
    /// null Payload (WriteNull), 12 for double, int or DateTime, and 6 for short or bool. Strings
    /// add 6 or 6 plus GetUnicodeStringSize. Payload types outside these add nothing. Example:
    /// null, 3.5 and true give 4 + 12 + 6 = 22.
    /// </summary>
    private int MeasureEntries()
    {
        int size = 0;
        if (this.entries == null)
        {
            return size;
        }
        foreach (object item in this.entries)
        {
            if (item == null)
            {
                size += 4;
                continue;
            }
            object value = ((SharedState)item).Payload;
            if (value == null)
            {
                size += 4;
            }
            else if (value is string)
            {
                bool special = false;
                // A string that TryMatchKey matches without setting special is counted at 6 bytes,
                // the size of a WriteByteValue record; any other string reserves room for a full
                // string record.
                bool matched = CodeConverter.TryMatchKey((string)value, ref special);
                if (!matched || special)
                {
                    size += 6 + SpreadsheetUtilities.GetUnicodeStringSize((string)value);
                }
                else
                {
                    size += 6;
                }
            }
            else if (value is double)
            {
                size += 12;
            }
            else if (value is int)
            {
                size += 12;
            }
            else if (value is short)
            {
                size += 6;
            }
            else if (value is DateTime)
            {
                size += 12;
            }
            else if (value is bool)
            {
                size += 6;
            }
        }
        return size;
    }

    /// <summary>
    /// Uses the same per-item sizing as MeasureEntries but for any list. WriteTo uses it for the
    /// list of range bounds followed by the entries.
    /// </summary>
    private int MeasureList(ArrayList items)
    {
        int size = 0;
        if (items == null)
        {
            return size;
        }
        foreach (object item in items)
        {
            if (item == null)
            {
                size += 4;
                continue;
            }
            object value = ((SharedState)item).Payload;
            if (value == null)
            {
                size += 4;
            }
            else if (value is string)
            {
                bool special = false;
                bool matched = CodeConverter.TryMatchKey((string)value, ref special);
                if (!matched || special)
                {
                    size += 6 + SpreadsheetUtilities.GetUnicodeStringSize((string)value);
                }
                else
                {
                    size += 6;
                }
            }
            else if (value is double)
            {
                size += 12;
            }
            else if (value is int)
            {
                size += 12;
            }
            else if (value is short)
            {
                size += 6;
            }
            else if (value is DateTime)
            {
                size += 12;
            }
            else if (value is bool)
            {
                size += 6;
            }
        }
        return size;
    }

    /// <summary>
    /// Same per-item sizing over range.groupItems. range itself must be non-null, which WriteTo
    /// checks before calling this.
    /// </summary>
    private int MeasureGroupItems()
    {
        int size = 0;
        if (this.range.groupItems == null)
        {
            return size;
        }
        foreach (object item in this.range.groupItems)
        {
            if (item == null)
            {
                size += 4;
                continue;
            }
            object value = ((SharedState)item).Payload;
            if (value == null)
            {
                size += 4;
            }
            else if (value is string)
            {
                bool special = false;
                bool matched = CodeConverter.TryMatchKey((string)value, ref special);
                if (!matched || special)
                {
                    size += 6 + SpreadsheetUtilities.GetUnicodeStringSize((string)value);
                }
                else
                {
                    size += 6;
                }
            }
            else if (value is double)
            {
                size += 12;
            }
            else if (value is int)
            {
                size += 12;
            }
            else if (value is short)
            {
                size += 6;
            }
            else if (value is DateTime)
            {
                size += 12;
            }
            else if (value is bool)
            {
                size += 6;
            }
        }
        return size;
    }

    /// <summary>
    /// Starts from a fixed 26 bytes (20 + 6) plus the path's GetUnicodeStringSize. In read-only
    /// mode it adds 8 plus the data length, equal to WriteHeader's return value, and 12 per cell
    /// record, equal to WriteSpan's return value. Otherwise it adds the MeasureEntries sizes. The
    /// sum depends only on path, the read-only bit and entries. Example: entries null and an int
    /// give 26 + path size + 4 + 12.
    /// </summary>
    internal int MeasureTotal()
    {
        int size = 20 + SpreadsheetUtilities.GetUnicodeStringSize(this.path);
        size += 6;
        if (this.IsReadOnly())
        {
            // Both consolidatedData and cellRecords must be non-null here, since their Length and
            // Count are read directly.
            size += 8 + this.consolidatedData.Length;
            size += this.cellRecords.Count * 12;
            return size;
        }
        if (this.entries == null)
        {
            return size;
        }
        foreach (object item in this.entries)
        {
            if (item == null)
            {
                size += 4;
                continue;
            }
            object value = ((SharedState)item).Payload;
            if (value == null)
            {
                size += 4;
            }
            else if (value is string)
            {
                bool special = false;
                bool matched = CodeConverter.TryMatchKey((string)value, ref special);
                if (!matched || special)
                {
                    size += 6 + SpreadsheetUtilities.GetUnicodeStringSize((string)value);
                }
                else
                {
                    size += 6;
                }
            }
            else if (value is double)
            {
                size += 12;
            }
            else if (value is int)
            {
                size += 12;
            }
            else if (value is short)
            {
                size += 6;
            }
            else if (value is DateTime)
            {
                size += 12;
            }
            else if (value is bool)
            {
                size += 6;
            }
        }
        return size;
    }

    /// <summary>
    /// Writes code byte 249 and a zero byte, then 4 + data length, which is the number of bytes
    /// after this four-byte prefix. Next come the data length, the cell record count and the data
    /// itself, and the method returns 8 + data length. The (short) casts keep only the low 16 bits,
    /// so values above 32767 are stored wrapped.
    /// </summary>
    internal int WriteHeader(byte[] buffer, int offset)
    {
        buffer[offset] = 249;
        buffer[offset + 1] = 0;
        Array.Copy(BitConverter.GetBytes((short)(4 + this.consolidatedData.Length)), 0, buffer, offset + 2, 2);
        offset += 4;
        Array.Copy(BitConverter.GetBytes((short)this.consolidatedData.Length), 0, buffer, offset, 2);
        Array.Copy(BitConverter.GetBytes((short)this.cellRecords.Count), 0, buffer, offset + 2, 2);
        offset += 4;
        Array.Copy(this.consolidatedData, 0, buffer, offset, this.consolidatedData.Length);
        return 8 + this.consolidatedData.Length;
    }

    /// <summary>
    /// Emits a fixed 12-byte record: code 246, zero, payload size 8, two zero bytes, the low 16
    /// bits of value, two 255 bytes and two zero bytes.
    /// </summary>
    internal int WriteSpan(byte[] buffer, int offset, int value)
    {
        buffer[offset++] = 246;
        buffer[offset++] = 0;
        buffer[offset++] = 8;
        buffer[offset++] = 0;
        buffer[offset++] = 0;
        buffer[offset++] = 0;
        Array.Copy(BitConverter.GetBytes((short)value), 0, buffer, offset, 2);
        offset += 2;
        buffer[offset++] = 255;
        buffer[offset++] = 255;
        buffer[offset++] = 0;
        buffer[offset] = 0;
        return 12;
    }

    /// <summary>
    /// Fills buffer from offset 0, writing each item with the static writer chosen by its Payload
    /// type and advancing by that writer's return value. The buffer must be at least the size the
    /// matching Measure method computed for the same list, since writing past its end throws
    /// IndexOutOfRangeException. Payloads of other types write nothing and do not advance the
    /// offset.
    /// </summary>
    internal void WriteEntries(byte[] buffer, ArrayList items)
    {
        int key = 2;
        int offset = 0;
        foreach (object item in items)
        {
            if (item == null)
            {
                offset += WriteNull(buffer, offset);
                continue;
            }
            object value = ((SharedState)item).Payload;
            if (value == null)
            {
                offset += WriteNull(buffer, offset);
            }
            else if (value is string)
            {
                string text = (string)value;
                // A string equal to a text from RecordTableEnumerator.b becomes a 6-byte record
                // carrying one code byte; the first equal branch wins, and any other string is
                // written in full by WriteString.
                if (text == RecordTableEnumerator.b("", key))
                {
                    offset += WriteByteValue(buffer, offset, 7);
                }
                else if (text == RecordTableEnumerator.b("", key))
                {
                    offset += WriteByteValue(buffer, offset, 42);
                }
                else if (text == RecordTableEnumerator.b("", key))
                {
                    offset += WriteByteValue(buffer, offset, 29);
                }
                else if (text == RecordTableEnumerator.b("", key))
                {
                    offset += WriteByteValue(buffer, offset, 0);
                }
                else if (text == RecordTableEnumerator.b("", key))
                {
                    offset += WriteByteValue(buffer, offset, 36);
                }
                else if (text == RecordTableEnumerator.b("", key))
                {
                    offset += WriteByteValue(buffer, offset, 23);
                }
                else if (text == RecordTableEnumerator.b("", key))
                {
                    offset += WriteByteValue(buffer, offset, 15);
                }
                else
                {
                    offset += WriteString(buffer, offset, text);
                }
            }
            else if (value is double)
            {
                offset += WriteDouble(buffer, offset, (double)value);
            }
            else if (value is int)
            {
                // An int is widened to double and stored as a 12-byte double record, matching the
                // 12 bytes the Measure methods count for it.
                offset += WriteDouble(buffer, offset, (int)value);
            }
            else if (value is short)
            {
                offset += WriteShort(buffer, offset, (short)value);
            }
            else if (value is DateTime)
            {
                offset += WriteDate(buffer, offset, (DateTime)value);
            }
            else if (value is bool)
            {
                offset += WriteBool(buffer, offset, (bool)value);
            }
        }
    }

    /// <summary>
    /// Output order is a FrameBuilder for this record, then a ResultMessage carrying cacheId, then
    /// one of three bodies. Read-only writes a DataPacket and one AnswerRecord per cell reference.
    /// Not collapsed writes the entries buffer, or nothing if entries is null. Collapsed writes
    /// group items, a PivotRangeRecord and a bounds list, or nothing more when range or its
    /// groupItems is null.
    /// </summary>
    internal void WriteTo(BinaryStreamWriter writer)
    {
        FrameBuilder frame = new FrameBuilder(this);
        frame.WriteTo(writer);
        ResultMessage message = new ResultMessage(this.cacheId);
        message.WriteTo(writer);
        if (this.IsReadOnly())
        {
            DataPacket packet = new DataPacket(this);
            packet.WriteTo(writer);
            foreach (CellReference3 cell in this.cellRecords)
            {
                AnswerRecord answer = new AnswerRecord(cell);
                answer.WriteTo(writer);
            }
            return;
        }
        byte[] buffer = null;
        if (!this.IsCollapsed())
        {
            if (this.entries != null)
            {
                // The buffer is sized by MeasureEntries before WriteEntries fills it, so the two
                // must keep agreeing on the size of every payload type.
                buffer = new byte[this.MeasureEntries()];
                this.WriteEntries(buffer, this.entries);
                writer.Write(buffer);
            }
            return;
        }
        if (this.range == null || this.range.groupItems == null)
        {
            return;
        }
        buffer = new byte[this.MeasureGroupItems()];
        this.WriteEntries(buffer, this.range.groupItems);
        writer.Write(buffer);
        PivotRangeRecord rangeRecord = new PivotRangeRecord(this.range);
        rangeRecord.WriteTo(writer);
        // A non-zero groupLevel selects date bounds, with the interval cast to short so it becomes
        // a 6-byte short record. Zero selects numeric bounds, each written according to the
        // runtime type startNumber, endNumber and groupInterval hold. The entries follow the three
        // bounds in both cases.
        ArrayList list = new ArrayList();
        SharedState item;
        if (this.range.groupLevel != 0)
        {
            item = new SharedState();
            item.Payload = this.range.startDate;
            list.Add(item);
            item = new SharedState();
            item.Payload = this.range.endDate;
            list.Add(item);
            item = new SharedState();
            item.Payload = (short)this.range.groupInterval;
            list.Add(item);
            if (this.entries != null)
            {
                list.AddRange(this.entries);
            }
        }
        else
        {
            item = new SharedState();
            item.Payload = this.range.startNumber;
            list.Add(item);
            item = new SharedState();
            item.Payload = this.range.endNumber;
            list.Add(item);
            item = new SharedState();
            item.Payload = this.range.groupInterval;
            list.Add(item);
            if (this.entries != null)
            {
                list.AddRange(this.entries);
            }
        }
        buffer = new byte[this.MeasureList(list)];
        this.WriteEntries(buffer, list);
        writer.Write(buffer);
    }

    /// <summary>
    /// Counts the records in owner.ajng before this one, which gives this record's position in that
    /// list. A record not found also returns 0, the same as being first.
    /// </summary>
    internal int CountOtherParents()
    {
        int count = 0;
        foreach (SheetRecord record in this.owner.ajng)
        {
            if (record == this)
            {
                return count;
            }
            count++;
        }
        return 0;
    }

    internal void SetExtent(int value)
    {
        this.fieldCount = value;
    }

    /// <summary>
    /// Builds a 6-byte record: code 203, zero, payload size 2, then the code byte and a zero pad.
    /// </summary>
    internal static int WriteByteValue(byte[] buffer, int offset, byte value)
    {
        buffer[offset++] = 203;
        buffer[offset++] = 0;
        buffer[offset++] = 2;
        buffer[offset++] = 0;
        buffer[offset++] = value;
        buffer[offset++] = 0;
        return 6;
    }

    /// <summary>
    /// Builds a 4-byte record with code 207 and payload size 0.
    /// </summary>
    internal static int WriteNull(byte[] buffer, int offset)
    {
        buffer[offset++] = 207;
        buffer[offset++] = 0;
        buffer[offset++] = 0;
        buffer[offset++] = 0;
        return 4;
    }

    /// <summary>
    /// Layout is code 205, zero, a two-byte size filled in last, the character count, then the
    /// bytes from StringCodec.WritePrefixedString. The size field holds 2 + those bytes, and the
    /// method returns 6 + those bytes. value.Length is read right after the first two bytes, so a
    /// null value throws NullReferenceException there.
    /// </summary>
    internal static int WriteString(byte[] buffer, int offset, string value)
    {
        int start = offset;
        buffer[offset++] = 205;
        buffer[offset++] = 0;
        offset += 2;
        int length = value.Length;
        Array.Copy(BitConverter.GetBytes((short)length), 0, buffer, offset, 2);
        offset += 2;
        int size = 0;
        // An empty string bypasses the codec: the size field is set to 3 and 7 is returned.
        if (value == "")
        {
            Array.Copy(BitConverter.GetBytes((short)3), 0, buffer, start + 2, 2);
            return 7;
        }
        size = StringCodec.WritePrefixedString(buffer, offset, value);
        Array.Copy(BitConverter.GetBytes((short)(2 + size)), 0, buffer, start + 2, 2);
        return 4 + size + 2;
    }

    /// <summary>
    /// Builds a 12-byte record: code 201, zero, payload size 8, then the eight bytes of the double
    /// in BitConverter byte order.
    /// </summary>
    internal static int WriteDouble(byte[] buffer, int offset, double value)
    {
        buffer[offset++] = 201;
        buffer[offset++] = 0;
        buffer[offset++] = 8;
        buffer[offset++] = 0;
        Array.Copy(BitConverter.GetBytes(value), 0, buffer, offset, 8);
        return 12;
    }

    /// <summary>
    /// Builds a 6-byte record with code 204, payload size 2 and the short in two bytes.
    /// </summary>
    internal static int WriteShort(byte[] buffer, int offset, short value)
    {
        buffer[offset++] = 204;
        buffer[offset++] = 0;
        buffer[offset++] = 2;
        buffer[offset++] = 0;
        Array.Copy(BitConverter.GetBytes(value), 0, buffer, offset, 2);
        return 6;
    }

    /// <summary>
    /// Code 202. The value is one byte, 1 or 0, followed by a zero pad, giving 6 bytes.
    /// </summary>
    internal static int WriteBool(byte[] buffer, int offset, bool value)
    {
        buffer[offset++] = 202;
        buffer[offset++] = 0;
        buffer[offset++] = 2;
        buffer[offset++] = 0;
        buffer[offset++] = (byte)(value ? 1 : 0);
        buffer[offset++] = 0;
        return 6;
    }

    /// <summary>
    /// Builds a 12-byte record with code 206. Year and month take two bytes each, then day, hour,
    /// minute and second one byte each. Milliseconds and Kind are not stored.
    /// </summary>
    internal static int WriteDate(byte[] buffer, int offset, DateTime value)
    {
        buffer[offset++] = 206;
        buffer[offset++] = 0;
        buffer[offset++] = 8;
        buffer[offset++] = 0;
        Array.Copy(BitConverter.GetBytes((ushort)value.Year), 0, buffer, offset, 2);
        Array.Copy(BitConverter.GetBytes((ushort)value.Month), 0, buffer, offset + 2, 2);
        buffer[offset + 4] = (byte)value.Day;
        buffer[offset + 5] = (byte)value.Hour;
        buffer[offset + 6] = (byte)value.Minute;
        buffer[offset + 7] = (byte)value.Second;
        return 12;
    }

    /// <summary>
    /// Scans entries, collecting DateTime payloads and converting int and double payloads to
    /// double. result[2] gets a type text from RecordTableEnumerator.b each time one is found, so
    /// it reflects the last such entry; with none found, all three slots stay null. entries must be
    /// non-null, and each element must be a SharedState.
    /// </summary>
    internal string[] GetDateRange()
    {
        int key = 5;
        string[] result = new string[3];
        ArrayList dates = new ArrayList();
        ArrayList numbers = new ArrayList();
        foreach (object item in this.entries)
        {
            SharedState entry = (SharedState)item;
            if (entry.Payload is DateTime)
            {
                result[2] = RecordTableEnumerator.b("", key);
                dates.Add((DateTime)entry.Payload);
            }
            else if (entry.Payload is int || entry.Payload is double)
            {
                result[2] = RecordTableEnumerator.b("", key);
                numbers.Add(Convert.ToDouble(entry.Payload));
            }
        }
        if (result[2] == null)
        {
            return result;
        }
        if (result[2].Equals(RecordTableEnumerator.b("", key)))
        {
            // The matching list is sorted, and its first and last elements become result[0] and
            // result[1]. Dates are formatted with a format text under the invariant culture, while
            // numbers use ToString under the current culture.
            dates.Sort();
            DateTime first = (DateTime)dates[0];
            string firstText = first.ToString(RecordTableEnumerator.b("", key), CultureInfo.InvariantCulture);
            DateTime last = (DateTime)dates[dates.Count - 1];
            string lastText = last.ToString(RecordTableEnumerator.b("", key), CultureInfo.InvariantCulture);
            result[0] = firstText;
            result[1] = lastText;
        }
        else if (result[2].Equals(RecordTableEnumerator.b("", key)))
        {
            numbers.Sort();
            result[0] = numbers[0].ToString();
            result[1] = numbers[numbers.Count - 1].ToString();
        }
        return result;
    }

    /// <summary>
    /// Turns the GetDateRange bounds into labels, returning null when there are none. The date case
    /// gives 14 slots. The first is a text plus the earliest bound's part before 'T', then twelve
    /// fixed texts, then a text plus the latest bound's part. The numeric case also writes the
    /// chosen step into range.groupInterval, so calling this changes range.
    /// </summary>
    internal object[] BuildLabels(PivotRange range)
    {
        int key = 8;
        string[] bounds = this.GetDateRange();
        if (bounds[2] == null)
        {
            return null;
        }
        if (bounds[2].Equals(RecordTableEnumerator.b("", key)))
        {
            object[] months = new object[14];
            months[0] = RecordTableEnumerator.b("", key) + bounds[0].Split('T')[0];
            months[1] = RecordTableEnumerator.b("", key);
            months[2] = RecordTableEnumerator.b("", key);
            months[3] = RecordTableEnumerator.b("", key);
            months[4] = RecordTableEnumerator.b("", key);
            months[5] = RecordTableEnumerator.b("", key);
            months[6] = RecordTableEnumerator.b("", key);
            months[7] = RecordTableEnumerator.b("", key);
            months[8] = RecordTableEnumerator.b("", key);
            months[9] = RecordTableEnumerator.b("", key);
            months[10] = RecordTableEnumerator.b("", key);
            months[11] = RecordTableEnumerator.b("", key);
            months[12] = RecordTableEnumerator.b("", key);
            months[13] = RecordTableEnumerator.b("", key) + bounds[1].Split('T')[0];
            return months;
        }
        if (!bounds[2].Equals(RecordTableEnumerator.b("", key)))
        {
            return null;
        }
        // Step is 1 when the start text has no '.', else 0.1, and any span of 2 or less forces
        // 0.1. count is the number of whole steps plus 2 for the first and last slots. Example:
        // start 1 and end 10 give step 1 and count 9 + 2 = 11.
        double start = EnumTextConverter2.ParseDouble(bounds[0]);
        double end = EnumTextConverter2.ParseDouble(bounds[1]);
        double step = 0.1;
        if (bounds[0].IndexOf('.') == -1)
        {
            step = 1d;
        }
        if (end - start <= 2d)
        {
            step = 0.1;
        }
        range.groupInterval = step;
        int count = (int)((end - start) / step) + 2;
        object[] labels = new object[count];
        labels[0] = RecordTableEnumerator.b("", key) + start.ToString();
        if (step != 1d)
        {
            for (int i = 1; i < count - 1; i++)
            {
                end = start + step;
                labels[i] = start.ToString() + RecordTableEnumerator.b("", key) + end.ToString();
                start = end;
            }
        }
        else
        {
            // With step 1, each middle label pairs start with end - 1, which is start itself,
            // except the last middle slot, which pairs start with end. Tracing 1 to 10: labels[1]
            // to labels[8] read 1 with 1 up to 8 with 8, and labels[9] reads 9 with 10.
            for (int i = 1; i < count - 1; i++)
            {
                end = start + step;
                if (i != count - 2)
                {
                    labels[i] = start.ToString() + RecordTableEnumerator.b("", key) + (end - 1d).ToString();
                }
                else
                {
                    labels[i] = start.ToString() + RecordTableEnumerator.b("", key) + end.ToString();
                }
                start = end;
            }
        }
        // end here is the last computed step end, not the parsed upper bound; they differ when the
        // span is not a whole number of steps. Example: 1 and 10.5 give step 1, count 11 and a
        // final 10.
        labels[count - 1] = RecordTableEnumerator.b("", key) + end.ToString();
        return labels;
    }

    /// <summary>
    /// Builds a label table for a grouping type. A single item with Days or Numbers takes its own
    /// branch, and everything else goes to the switch. The switch has no Numbers case, so Numbers
    /// with more than one item returns null, as any unlisted type does. interval is read only in
    /// the Numbers branch.
    /// </summary>
    internal object[] BuildTable(string startText, string endText, ArrayList items, double interval, DataValidationType type)
    {
        int key = 11;
        if (items.Count == 1)
        {
            if (type == DataValidationType.Days)
            {
                // Has 368 slots: the first label at 0, day labels in 1 to 366 and the last label
                // at 367.
                object[] days = new object[368];
                string first = RecordTableEnumerator.b("", key) + startText.Split('T')[0];
                string last = RecordTableEnumerator.b("", key) + endText.Split('T')[0];
                days[0] = first;
                string[] longMonths = new string[]
                {
                    RecordTableEnumerator.b("", key),
                    RecordTableEnumerator.b("", key),
                    RecordTableEnumerator.b("", key),
                    RecordTableEnumerator.b("", key),
                    RecordTableEnumerator.b("", key),
                    RecordTableEnumerator.b("", key),
                    RecordTableEnumerator.b("", key)
                };
                // Seven 31-day blocks begin after index 0 with gaps of 29, 30, 30, none, 30 and 30
                // before the later ones. They fill 1-31, 61-91, 122-152, 183-213, 214-244, 275-305
                // and 336-366, each label being a day number, a separator text and a month text.
                int index = 0;
                for (int month = 0; month < longMonths.Length; month++)
                {
                    if (month == 1)
                    {
                        index += 29;
                    }
                    else if (month != 0 && month != 4)
                    {
                        index += 30;
                    }
                    for (int day = 1; day <= 31; day++)
                    {
                        index++;
                        days[index] = string.Concat(day, RecordTableEnumerator.b("", key), longMonths[month]);
                    }
                }
                string[] shortMonths = new string[]
                {
                    RecordTableEnumerator.b("", key),
                    RecordTableEnumerator.b("", key),
                    RecordTableEnumerator.b("", key),
                    RecordTableEnumerator.b("", key)
                };
                // Four 30-day blocks start from index 60 with gaps of 31, 31, 62 and 31. They fill
                // 92-121, 153-182, 245-274 and 306-335.
                index = 60;
                for (int month = 0; month < shortMonths.Length; month++)
                {
                    if (month == 2)
                    {
                        index += 62;
                    }
                    else
                    {
                        index += 31;
                    }
                    for (int day = 1; day <= 30; day++)
                    {
                        index++;
                        days[index] = string.Concat(day, RecordTableEnumerator.b("", key), shortMonths[month]);
                    }
                }
                // The 29 slots 32-60 close the last gap, each a day number plus one text, so every
                // slot from 1 to 366 is written exactly once. Block lengths in index order are 31,
                // 29, 31, 30, 31, 30, 31, 31, 30, 31, 30 and 31.
                index = 31;
                for (int day = 1; day <= 29; day++)
                {
                    index++;
                    days[index] = string.Concat(day, RecordTableEnumerator.b("", key));
                }
                days[367] = last;
                return days;
            }
            if (type == DataValidationType.Numbers)
            {
                double start = EnumTextConverter2.ParseDouble(startText);
                double end = EnumTextConverter2.ParseDouble(endText);
                double step = interval;
                int count;
                // count is whole steps plus 2, or plus 3 when (end - start) % step truncates to a
                // non-zero integer; a remainder below 1 counts as none. Example: 0 to 10 with step
                // 3 leaves remainder 1, so count is 3 + 1 + 2 = 6.
                if ((int)((end - start) % step) == 0)
                {
                    count = (int)((end - start) / step) + 2;
                }
                else
                {
                    count = (int)((end - start) / step) + 1 + 2;
                }
                object[] labels = new object[count];
                labels[0] = RecordTableEnumerator.b("", key) + start.ToString();
                // Each middle label pairs start with end - 1. Tracing 0 to 10 with step 3 gives 0
                // with 2, 3 with 5, 6 with 8 and 9 with 11, and labels[5] is a text plus 12, the
                // last step end.
                for (int i = 1; i < count - 1; i++)
                {
                    end = start + step;
                    labels[i] = start.ToString() + RecordTableEnumerator.b("", key) + (end - 1d).ToString();
                    start = end;
                }
                labels[count - 1] = RecordTableEnumerator.b("", key) + end.ToString();
                return labels;
            }
        }
        // Builds the shared first and last labels, each a text plus the bound's part before 'T'.
        // Both texts are split here, so a null startText or endText throws before any case runs.
        string firstLabel = RecordTableEnumerator.b("", key) + startText.Split('T')[0];
        string lastLabel = RecordTableEnumerator.b("", key) + endText.Split('T')[0];
        switch (type)
        {
            case DataValidationType.Seconds:
            case DataValidationType.Minutes:
            {
                // Has 62 slots: the first label, then the numbers 0 to 59 each appended to a text
                // in slots 1 to 60, and the last label at 61.
                object[] labels = new object[62];
                labels[0] = firstLabel;
                for (int i = 0; i < 60; i++)
                {
                    if (i >= 10)
                    {
                        labels[i + 1] = string.Concat(RecordTableEnumerator.b("", key), i);
                    }
                    else
                    {
                        labels[i + 1] = string.Concat(RecordTableEnumerator.b("", key), i);
                    }
                }
                labels[61] = lastLabel;
                return labels;
            }
            case DataValidationType.Hours:
            {
                // Has 26 slots: fixed texts at 1 and 13, each followed by 1 to 11 with a suffix
                // text in slots 2-12 and 14-24, and the bounds at 0 and 25.
                object[] labels = new object[26];
                labels[0] = firstLabel;
                labels[1] = RecordTableEnumerator.b("", key);
                for (int i = 1; i < 12; i++)
                {
                    labels[i + 1] = string.Concat(i, RecordTableEnumerator.b("", key));
                }
                labels[13] = RecordTableEnumerator.b("", key);
                for (int i = 1; i < 12; i++)
                {
                    labels[i + 13] = string.Concat(i, RecordTableEnumerator.b("", key));
                }
                labels[25] = lastLabel;
                return labels;
            }
            case DataValidationType.Days:
            {
                // Uses the same 368-slot layout and the same three index passes as the single-item
                // Days branch, with the shared first and last labels.
                object[] days = new object[368];
                days[0] = firstLabel;
                string[] longMonths = new string[]
                {
                    RecordTableEnumerator.b("", key),
                    RecordTableEnumerator.b("", key),
                    RecordTableEnumerator.b("", key),
                    RecordTableEnumerator.b("", key),
                    RecordTableEnumerator.b("", key),
                    RecordTableEnumerator.b("", key),
                    RecordTableEnumerator.b("", key)
                };
                int index = 0;
                for (int month = 0; month < longMonths.Length; month++)
                {
                    if (month == 1)
                    {
                        index += 29;
                    }
                    else if (month != 0 && month != 4)
                    {
                        index += 30;
                    }
                    for (int day = 1; day <= 31; day++)
                    {
                        index++;
                        days[index] = string.Concat(day, RecordTableEnumerator.b("", key), longMonths[month]);
                    }
                }
                string[] shortMonths = new string[]
                {
                    RecordTableEnumerator.b("", key),
                    RecordTableEnumerator.b("", key),
                    RecordTableEnumerator.b("", key),
                    RecordTableEnumerator.b("", key)
                };
                index = 60;
                for (int month = 0; month < shortMonths.Length; month++)
                {
                    if (month == 2)
                    {
                        index += 62;
                    }
                    else
                    {
                        index += 31;
                    }
                    for (int day = 1; day <= 30; day++)
                    {
                        index++;
                        days[index] = string.Concat(day, RecordTableEnumerator.b("", key), shortMonths[month]);
                    }
                }
                index = 31;
                for (int day = 1; day <= 29; day++)
                {
                    index++;
                    days[index] = string.Concat(day, RecordTableEnumerator.b("", key));
                }
                days[367] = lastLabel;
                return days;
            }
            case DataValidationType.Months:
            {
                // Has 14 slots: twelve fixed texts between the two bounds.
                object[] months = new object[14];
                months[0] = firstLabel;
                months[1] = RecordTableEnumerator.b("", key);
                months[2] = RecordTableEnumerator.b("", key);
                months[3] = RecordTableEnumerator.b("", key);
                months[4] = RecordTableEnumerator.b("", key);
                months[5] = RecordTableEnumerator.b("", key);
                months[6] = RecordTableEnumerator.b("", key);
                months[7] = RecordTableEnumerator.b("", key);
                months[8] = RecordTableEnumerator.b("", key);
                months[9] = RecordTableEnumerator.b("", key);
                months[10] = RecordTableEnumerator.b("", key);
                months[11] = RecordTableEnumerator.b("", key);
                months[12] = RecordTableEnumerator.b("", key);
                months[13] = lastLabel;
                return months;
            }
            case DataValidationType.Quarters:
            {
                // Has 6 slots: four fixed texts between the two bounds.
                object[] quarters = new object[6];
                quarters[0] = firstLabel;
                quarters[1] = RecordTableEnumerator.b("", key);
                quarters[2] = RecordTableEnumerator.b("", key);
                quarters[3] = RecordTableEnumerator.b("", key);
                quarters[4] = RecordTableEnumerator.b("", key);
                quarters[5] = lastLabel;
                return quarters;
            }
            case DataValidationType.Years:
            {
                // The year bounds get their own prefix text instead of the shared labels. Both
                // years come from DateTime.Parse of the part before 'T' under the current culture,
                // and any parse failure becomes an ArgumentException.
                string firstYear = RecordTableEnumerator.b("", key) + startText.Split('T')[0];
                string lastYear = RecordTableEnumerator.b("", key) + endText.Split('T')[0];
                int startYear = 0;
                int endYear = 0;
                try
                {
                    startYear = DateTime.Parse(startText.Split('T')[0]).Year;
                    endYear = DateTime.Parse(endText.Split('T')[0]).Year;
                }
                catch (Exception)
                {
                    throw new ArgumentException(RecordTableEnumerator.b("", key));
                }
                // One slot per year from start to end inclusive, plus the two bounds. Example:
                // start year Y and end year Y + 2 give 5 slots: first label, Y, Y + 1, Y + 2 and
                // last label.
                int count = endYear - startYear + 1 + 2;
                object[] years = new object[count];
                years[0] = firstYear;
                for (int i = 1; i < count - 1; i++)
                {
                    years[i] = startYear.ToString();
                    startYear++;
                }
                years[count - 1] = lastYear;
                return years;
            }
        }
        return null;
    }
}
