/*
 * Converts a cell's content between a compact form and a SheetCellState record. The form is a
 * format index, a value and an optional result value, each with a ValueKind2, plus a ushort of bit
 * flags. The SheetCellState constructor reads the record's Custom, Values or Top content and packs
 * its read-only state, string kinds and span data into Flags. ToRecord unpacks those bits to
 * choose how to rebuild the record, so both sides must keep the same bit layout. The layout is bit
 * 1 for IsVisible (inverted), 4 and 8 for the two string flags, 16 for a span, 32 and 64 for span
 * options, and bits 7 to 15 for a span count.
 */
using System;

internal class CellFormat8
{
    internal int FormatIndex;
    /// <summary>
    /// Bit layout shared by the constructor, GetFlags and the properties; see the overview for
    /// which bit means what.
    /// </summary>
    internal ushort Flags;
    internal object ResultValue;
    internal object Value;
    /// <summary>
    /// Both kinds start as None; ToRecord treats a ResultKind of None as a cell with only one
    /// value.
    /// </summary>
    internal ValueKind2 ValueKind = ValueKind2.None;
    internal ValueKind2 ResultKind = ValueKind2.None;

    // Methods
    internal CellFormat8(int A_0)
    {
        this.FormatIndex = A_0;
    }

    internal SheetCellState ToRecord(EntryCollection2 A_0)
    {
        SheetCellState a = new SheetCellState(A_0, this.FormatIndex);
        // A span record takes priority over all value-based cases, even when Value is null.
        if (this.IsMerged)
        {
            bool b;
            bool c;
            int d;
            this.GetFlags(out b, out c, out d);
            CellSpanInfo e = new CellSpanInfo(b, c, d);
            a.Kind = CellChangeKind.Top;
            a.Content = e;
            e.Value = this.Value;
            return a;
        }
        // With no value, only the Text and Blank kinds change the record; any other kind returns
        // it with just the format index set.
        if (this.Value == null)
        {
            switch (this.ValueKind)
            {
                case ValueKind2.Text:
                    a.ActivateSheet();
                    break;

                case ValueKind2.Blank:
                    a.InitializeList();
                    break;
            }
            return a;
        }
        if (this.ResultKind == ValueKind2.None)
        {
            // IsLocked (bit 4) means the first value came in as a string, so it is written back as
            // text rather than as a typed pair.
            if (this.IsLocked)
            {
                a.AssignText(this.Value.ToString());
            }
            else
            {
                a.SetPairList(this.ValueKind, this.Value, false, ValueKind2.None, null);
            }
            return a;
        }
        // Both values were strings, so both go through AssignText in order, the result value
        // second and only when it is present.
        if (this.IsLocked && this.IsWrapped)
        {
            a.AssignText(this.Value.ToString());
            if (this.ResultValue != null)
            {
                a.AssignText(this.ResultValue.ToString());
            }
            return a;
        }
        a.SetPairList(this.ValueKind, this.Value, this.IsVisible, this.ResultKind, this.ResultValue);
        return a;
    }

    /// <summary>
    /// Unpacks the span bits written by the Top case of the constructor. For example, Flags 432
    /// (16|32|3&lt;&lt;7) gives true, false and 3, because 432 &amp; 0xFF80 is 384 and 384 &gt;&gt;
    /// 7 is 3.
    /// </summary>
    internal void GetFlags(out bool A_0, out bool A_1, out int A_2)
    {
        A_0 = (this.Flags & 32) != 0;
        A_1 = (this.Flags & 64) != 0;
        // Nine bits remain above bit 6, so only counts 0 to 511 come back unchanged; higher bits
        // are lost in the ushort cast when the count is packed.
        A_2 = (((int)this.Flags) & 0xFF80) >> 7;
    }

    internal CellFormat8(SheetCellState A_0)
    {
        this.FormatIndex = A_0.Depth;
        switch (A_0.Kind)
        {
            case CellChangeKind.Custom:
            {
                FilterCollection2 d = (FilterCollection2)A_0.Content;
                if (!d.GetReadOnly())
                {
                    // Bit 1 is set when the collection is not read-only, which makes IsVisible
                    // false.
                    this.Flags = (ushort)(this.Flags | 1);
                }
                if (d.Count > 0)
                {
                    ArrayItem E_0 = d[0];
                    this.ValueKind = E_0.Kind;
                    this.Value = E_0.Value;
                }
                // The second item, if any, becomes the result pair; items beyond the second are
                // ignored.
                if (d.Count > 1)
                {
                    ArrayItem E_1 = d[1];
                    this.ResultKind = E_1.Kind;
                    this.ResultValue = E_1.Value;
                }
                break;
            }

            case CellChangeKind.Values:
            {
                ElementCollection3 a = (ElementCollection3)A_0.Content;
                // An active collection is stored as Text with no value and no flags; ToRecord
                // later turns this into ActivateSheet.
                if (a.IsActive)
                {
                    this.ValueKind = ValueKind2.Text;
                    return;
                }
                if (a.Count > 0)
                {
                    object e = a[0];
                    if (e is Element2)
                    {
                        Element2 F_0 = (Element2)e;
                        this.ValueKind = ValueKind2.Date;
                        // Dates are stored as serial numbers, so the workbook's 1904 date setting
                        // must be read here to pick the right epoch.
                        this.Value = DateConverter.ToSerialValue(F_0.DateValue, A_0.Context.Owner.Worksheet.Workbook.InnerWorkbook.Settings.Date1904);
                    }
                    else
                    {
                        this.ValueKind = ValueKind2.Text;
                        this.Value = e;
                        if (e is string)
                        {
                            this.Flags = (ushort)(this.Flags | 4);
                        }
                    }
                }
                if (a.Count > 1)
                {
                    // Having a second item sets bit 1, clearing IsVisible, whatever its type.
                    this.Flags = (ushort)(this.Flags | 1);
                    object obj2_1 = a[1];
                    if (obj2_1 is Element2)
                    {
                        Element2 F_1 = (Element2)obj2_1;
                        this.ResultKind = ValueKind2.Date;
                        this.ResultValue = DateConverter.ToSerialValue(F_1.DateValue, A_0.Context.Owner.Worksheet.Workbook.InnerWorkbook.Settings.Date1904);
                        // A date result leaves bit 8 clear, so ToRecord will not take the
                        // text-only path for this cell.
                        return;
                    }
                    this.ResultKind = ValueKind2.Text;
                    this.ResultValue = obj2_1;
                    if (obj2_1 is string)
                    {
                        this.Flags = (ushort)(this.Flags | 8);
                    }
                }
                break;
            }

            case CellChangeKind.Top:
            {
                CellSpanInfo c = (CellSpanInfo)A_0.Content;
                // Plain assignment, not OR, so any earlier bits are reset to just the span marker.
                this.Flags = 16;
                if (c.Top)
                {
                    this.Flags = (ushort)(this.Flags | 32);
                    this.ValueKind = ValueKind2.Date;
                }
                else
                {
                    this.ValueKind = ValueKind2.Unknown;
                }
                if (c.Percent)
                {
                    this.Flags = (ushort)(this.Flags | 64);
                }
                // Counts above 511 do not fit beside the low bits and are cut off by the ushort
                // cast.
                this.Flags = (ushort)(this.Flags | (c.ItemCount << 7));
                this.Value = c.Value;
                break;
            }
        }
    }

    // Properties
    internal bool IsMerged
    {
        get { return (this.Flags & 16) != 0; }
    }

    internal bool IsVisible
    {
        get { return (this.Flags & 1) == 0; }
    }

    internal bool IsLocked
    {
        get { return (this.Flags & 4) != 0; }
    }

    internal bool IsWrapped
    {
        get { return (this.Flags & 8) != 0; }
    }
}
