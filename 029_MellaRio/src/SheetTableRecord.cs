/*
 * Keeps a table definition tied to a CellRangeScanner: a caption, a label, 16-bit option flags, a
 * format version and five RecordList2 groups keyed by axis values. CopyFrom replays another
 * instance's settings onto the context's cells, values, rows, columns and names, and can move the
 * current anchor between rows and columns. WriteTo serializes the record into a caller's buffer,
 * reading bounds, map counts and the anchor from the context. RecordSize returns 0x30 fixed bytes
 * plus the sizes of the two strings.
 */
using System;
using System.Collections;

internal class SheetTableRecord
{
    /// <summary>
    /// Caption stays null here, yet RecordSize and WriteTo read it (WriteTo takes Caption.Length),
    /// so a caption has to be assigned before serializing.
    /// </summary>
    internal SheetTableRecord(CellRangeScanner context)
    {
        this.Context = context;
        this.Label = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
        this.OptionFlags = 0x20f;
        this.FormatVersion = 1;
        this.PrimaryRecords = new RecordList2(this.Context, 0);
        this.TrailRecords = new RecordList2(this.Context, (MellaRio.AxisTypes) 2);
        this.LeadRecords = new RecordList2(this.Context, (MellaRio.AxisTypes) 1);
        this.ExtraRecords = new RecordList2(this.Context, (MellaRio.AxisTypes) 8);
        this.AuxRecords = new RecordList2(this.Context, (MellaRio.AxisTypes) 4);
    }

    /// <summary>
    /// Unlike the parameterless form, the primary list is built from the context's Data rather than
    /// axis 0, and the label call receives 0x11 instead of 4.
    /// </summary>
    internal SheetTableRecord(CellRangeScanner context, string caption)
    {
        this.Context = context;
        this.Caption = caption;
        this.Label = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0x11);
        this.OptionFlags = 0x20f;
        this.FormatVersion = 1;
        this.PrimaryRecords = new RecordList2(this.Context, this.Context.Data);
        this.TrailRecords = new RecordList2(this.Context, (MellaRio.AxisTypes) 2);
        this.LeadRecords = new RecordList2(this.Context, (MellaRio.AxisTypes) 1);
        this.ExtraRecords = new RecordList2(this.Context, (MellaRio.AxisTypes) 8);
        this.AuxRecords = new RecordList2(this.Context, (MellaRio.AxisTypes) 4);
    }

    /// <summary>
    /// Replaces the primary list with one built from Context.Data and count, dropping the previous
    /// list. WriteTo then reports the new list's count.
    /// </summary>
    internal void RebuildPrimary(int count)
    {
        this.PrimaryRecords = new RecordList2(this.Context, this.Context.Data, count);
    }

    /// <summary>
    /// Copies the scalar settings, then pushes each source list's field state onto a context
    /// collection: primary into Cells, extra into Values, trail into Rows, lead into Columns and
    /// aux into Names. Trail runs before lead, so when both source lists hold a negative-parent
    /// entry the anchor ends up in Columns.
    /// </summary>
    internal void CopyFrom(SheetTableRecord source)
    {
        PivotField2 field;
        int index;
        this.Caption = source.Caption;
        this.Label = source.Label;
        this.OptionFlags = source.OptionFlags;
        this.FormatVersion = source.FormatVersion;
        // Primary entries are matched to cells purely by position, not by parent index.
        int cellIndex = 0;
        IEnumerator enumerator = source.PrimaryRecords.Items.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                field = (PivotField2) enumerator.Current;
                this.Context.Cells().ItemAt(cellIndex).CopyStateFrom(field);
                cellIndex++;
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        enumerator = source.ExtraRecords.Items.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                field = (PivotField2) enumerator.Current;
                // Unlike the row, column and name passes, this resolved index is used without a
                // range check.
                index = this.Context.ResolveIndex((MellaRio.AxisTypes) 8, field.GetParentIndex());
                this.Context.Values().ItemAt(index).CopyStateFrom(field);
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        enumerator = source.TrailRecords.Items.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                field = (PivotField2) enumerator.Current;
                // A negative parent index marks the anchor entry: instead of copying state, it
                // makes sure the anchor sits in Rows.
                if (field.GetParentIndex() < 0)
                {
                    if (this.Context.CurrentAnchor().kind == ((MellaRio.AxisTypes) 1))
                    {
                        // Removing the anchor from Columns before switching its kind to 2 and
                        // adding it to Rows keeps its list and its kind in agreement.
                        this.Context.Columns().Discard(this.Context.CurrentAnchor());
                        this.Context.CurrentAnchor().kind = (MellaRio.AxisTypes) 2;
                        this.Context.Rows().Items.Add(this.Context.CurrentAnchor());
                    }
                }
                else
                {
                    index = this.Context.ResolveIndex((MellaRio.AxisTypes) 2, field.GetParentIndex());
                    // Indexes outside Rows are skipped, so unmatched source entries change
                    // nothing.
                    if ((index >= 0) && (index < this.Context.Rows().Count()))
                    {
                        this.Context.Rows().ItemAt(index).CopyStateFrom(field);
                    }
                }
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        enumerator = source.LeadRecords.Items.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                field = (PivotField2) enumerator.Current;
                // Mirror of the trail pass: a negative-parent entry moves the anchor from Rows
                // back into Columns with kind 1.
                if (field.GetParentIndex() < 0)
                {
                    if (this.Context.CurrentAnchor().kind == ((MellaRio.AxisTypes) 2))
                    {
                        this.Context.Rows().Discard(this.Context.CurrentAnchor());
                        this.Context.CurrentAnchor().kind = (MellaRio.AxisTypes) 1;
                        this.Context.Columns().Items.Add(this.Context.CurrentAnchor());
                    }
                }
                else
                {
                    index = this.Context.ResolveIndex((MellaRio.AxisTypes) 1, field.GetParentIndex());
                    if ((index >= 0) && (index < this.Context.Columns().Count()))
                    {
                        this.Context.Columns().ItemAt(index).CopyStateFrom(field);
                    }
                }
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        enumerator = source.AuxRecords.Items.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                field = (PivotField2) enumerator.Current;
                index = this.Context.ResolveIndex((MellaRio.AxisTypes) 4, field.GetParentIndex());
                if ((index >= 0) && (index < this.Context.Names().Count()))
                {
                    this.Context.Names().ItemAt(index).CopyStateFrom(field);
                }
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
    }

    /// <summary>
    /// Clears the mask bits, then sets them when value is true. For example, flags 0x20f with mask
    /// 0x4 become 0x20b for false and stay 0x20f for true. A mask with several bits sets or clears
    /// all of them together.
    /// </summary>
    internal void SetFlag(bool value, int mask)
    {
        this.OptionFlags = (ushort) (this.OptionFlags & ((ushort) ~mask));
        this.OptionFlags = (ushort) (this.OptionFlags | ((ushort) (value ? mask : 0)));
    }

    /// <summary>
    /// This is true when any bit of mask is set, not necessarily all of them. For example, mask
    /// 0x11 against 0x20f is true even though bit 0x10 is clear.
    /// </summary>
    internal bool HasFlag(int mask)
    {
        return ((this.OptionFlags & mask) != 0);
    }

    /// <summary>
    /// 0x30 equals the fixed part WriteTo writes: a 4-byte header plus 44 bytes of fields before
    /// the two strings.
    /// </summary>
    internal int RecordSize()
    {
        int size = SpreadsheetUtilities.GetUnicodeStringSize(this.Caption);
        size += SpreadsheetUtilities.GetUnicodeStringSize(this.Label);
        return (0x30 + size);
    }

    internal int WriteTo(byte[] buffer, int offset)
    {
        int anchorIndex = 0;
        int start = offset;
        // Bytes 0–1 hold the record id 0xb0. Bytes 2–3 are left for the body length, which is
        // patched at the end once the strings are written.
        buffer[offset] = 0xb0;
        buffer[offset + 1] = 0;
        offset += 4;
        RecordTable.WriteRange(buffer, offset, this.Context.ReadBoundsFromData());
        offset += 8;
        RangeBounds bounds = this.Context.GetBaseBounds();
        // Bounds are stored one-based. For example, FirstX 2 and LastX 5 are written as 3 and 6.
        int first = bounds.FirstX + 1;
        int last = bounds.LastX + 1;
        // With extra and lead entries but no trail entries, both values collapse to last, so the
        // example above writes 6 and 6.
        if ((this.ExtraRecords.Count() != 0) && (this.LeadRecords.Count() != 0) && (this.TrailRecords.Count() == 0))
        {
            first = last;
        }
        Array.Copy(BitConverter.GetBytes((ushort) first), 0, buffer, offset, 2);
        Array.Copy(BitConverter.GetBytes((ushort) last), 0, buffer, offset + 2, 2);
        Array.Copy(BitConverter.GetBytes((ushort) bounds.FirstY), 0, buffer, offset + 4, 2);
        offset += 6;
        Array.Copy(BitConverter.GetBytes((short) this.Context.Data.CurrentOffset), 0, buffer, offset, 2);
        Array.Copy(BitConverter.GetBytes((short) 0), 0, buffer, offset + 2, 2);
        offset += 4;
        // With at least two extra records, the anchor's axis is written (1 for columns, 2 for
        // rows), followed by its position. A position equal to the last index of its list is
        // written as 0xffff. So with 3 columns, index 2 becomes 0xffff and index 1 stays 1.
        if (this.ExtraRecords.Count() >= 2)
        {
            PivotField2 anchor = this.Context.CurrentAnchor();
            anchorIndex = anchor.GetRecordIndex();
            MellaRio.AxisTypes kind = anchor.kind;
            switch (kind)
            {
                case (MellaRio.AxisTypes) 1:
                    Array.Copy(BitConverter.GetBytes((short) 1), 0, buffer, offset, 2);
                    if (anchorIndex == (this.Context.Columns().Count() - 1))
                    {
                        anchorIndex = -1;
                    }
                    break;

                case (MellaRio.AxisTypes) 2:
                    Array.Copy(BitConverter.GetBytes((short) 2), 0, buffer, offset, 2);
                    if (anchorIndex == (this.Context.Rows().Count() - 1))
                    {
                        anchorIndex = -1;
                    }
                    break;
            }
            if (anchorIndex == -1)
            {
                Array.Copy(BitConverter.GetBytes((ushort) 0xffff), 0, buffer, offset + 2, 2);
            }
            else
            {
                Array.Copy(BitConverter.GetBytes((ushort) anchorIndex), 0, buffer, offset + 2, 2);
            }
        }
        else
        {
            // With fewer than two extra records, axis 1 and 0xffff are written.
            Array.Copy(BitConverter.GetBytes((short) 1), 0, buffer, offset, 2);
            Array.Copy(BitConverter.GetBytes((ushort) 0xffff), 0, buffer, offset + 2, 2);
        }
        offset += 4;
        // Counts go out in the order primary, lead, trail, aux, extra, which differs from the
        // field declaration order.
        int count = this.PrimaryRecords.Count();
        Array.Copy(BitConverter.GetBytes((short) count), 0, buffer, offset, 2);
        offset += 2;
        count = this.LeadRecords.Count();
        Array.Copy(BitConverter.GetBytes((short) count), 0, buffer, offset, 2);
        count = this.TrailRecords.Count();
        Array.Copy(BitConverter.GetBytes((short) count), 0, buffer, offset + 2, 2);
        count = this.AuxRecords.Count();
        Array.Copy(BitConverter.GetBytes((short) count), 0, buffer, offset + 4, 2);
        count = this.ExtraRecords.Count();
        Array.Copy(BitConverter.GetBytes((short) count), 0, buffer, offset + 6, 2);
        offset += 8;
        int[] mapCounts = new int[] { this.Context.RowMapCount(), this.Context.ColumnMapCount() };
        // Zero map counts are written as 1, so a context with no row map still reports one.
        mapCounts[0] = (mapCounts[0] == 0) ? 1 : mapCounts[0];
        mapCounts[1] = (mapCounts[1] == 0) ? 1 : mapCounts[1];
        Array.Copy(BitConverter.GetBytes((short) mapCounts[0]), 0, buffer, offset, 2);
        Array.Copy(BitConverter.GetBytes((short) mapCounts[1]), 0, buffer, offset + 2, 2);
        offset += 4;
        Array.Copy(BitConverter.GetBytes(this.OptionFlags), 0, buffer, offset, 2);
        offset += 2;
        Array.Copy(BitConverter.GetBytes(this.FormatVersion), 0, buffer, offset, 2);
        offset += 2;
        // Both lengths are character counts. The strings follow, each written by
        // WritePrefixedString, whose return value advances offset.
        int length = this.Caption.Length;
        Array.Copy(BitConverter.GetBytes((short) length), 0, buffer, offset, 2);
        offset += 2;
        length = this.Label.Length;
        Array.Copy(BitConverter.GetBytes((short) length), 0, buffer, offset, 2);
        offset += 2;
        offset += StringCodec.WritePrefixedString(buffer, offset, this.Caption);
        offset += StringCodec.WritePrefixedString(buffer, offset, this.Label);
        // The stored length excludes the 4-byte header. For example, a 60-byte record stores 56
        // here, and the caller receives 60 so it can advance its offset.
        Array.Copy(BitConverter.GetBytes((short) ((offset - start) - 4)), 0, buffer, start + 2, 2);
        return (offset - start);
    }

    internal CellRangeScanner Context;
    /// <summary>
    /// Each list is bound to an axis value: Extra 8, Lead 1, Trail 2, Aux 4. CopyFrom maps them to
    /// Values, Columns, Rows and Names.
    /// </summary>
    internal RecordList2 PrimaryRecords;
    internal RecordList2 ExtraRecords;
    internal RecordList2 LeadRecords;
    internal RecordList2 TrailRecords;
    internal RecordList2 AuxRecords;
    internal string Caption;
    internal string Label;
    /// <summary>
    /// Starts at 0x20f in both constructors and is changed bit by bit through SetFlag.
    /// </summary>
    internal ushort OptionFlags;
    internal short FormatVersion;
}
