/*
 * Keeps integer row values stored either as halved 16-bit entries or as plain 32-bit entries,
 * chosen by HasBorder. Create reads a block of a given byte size into that form, Layout writes it
 * back at the matching width, and Finish picks the 16-bit form only when every value survives
 * halving.
 */
using System;

internal class PageTable : ContentSerializer
{
    #region Fields
    private IntArrayBuilder rows;
    private bool flag;
    #endregion

    #region Construct
    public PageTable()
        : base()
    {
        this.rows = new IntArrayBuilder();
    }

    public PageTable(bool hasBorder)
        : base()
    {
        this.rows = new IntArrayBuilder();
        this.HasBorder = hasBorder;
    }
    #endregion

    #region Properties
    public bool HasBorder
    {
        get { return this.flag; }
        set { this.flag = value; }
    }

    public IntArrayBuilder Rows
    {
        get { return this.rows; }
    }
    #endregion

    #region Methods
    public static PageTable Create(BinaryInput reader, uint size, bool hasBorder)
    {
        PageTable table = new PageTable(hasBorder);
        if (hasBorder)
        {
            // size is a byte count; integer division drops a trailing partial entry, e.g. size 7
            // reads three values, each doubled (16 becomes 32).
            int count = (int)(size / 2u);
            for (int i = 0; i < count; i++)
            {
                table.Rows.Add(reader.ReadUInt16() * 2);
            }
        }
        else
        {
            int count = (int)(size / 4u);
            for (int i = 0; i < count; i++)
            {
                table.Rows.Add(reader.ReadInt32());
            }
        }
        return table;
    }

    internal override void Layout(ByteWriter writer)
    {
        for (int i = 0; i < this.Rows.Count; i++)
        {
            if (this.HasBorder)
            {
                // Halving undoes the doubling in Create and is exact only for even values, which
                // Finish checks.
                writer.WriteUInt16(this.Rows.Get(i) / 2);
            }
            else
            {
                writer.WriteInt32(this.Rows.Get(i));
            }
        }
    }

    public void Finish()
    {
        int max = 0;
        for (int i = 0; i < this.Rows.Count; i++)
        {
            if (this.Rows.Get(i) % 2 != 0)
            {
                this.HasBorder = false;
                return;
            }
            max = Math.Max(max, this.Rows.Get(i));
        }
        // 131070 is 65535 times 2, the largest value whose half fits a UInt16; an empty list
        // leaves max at 0 and selects the 16-bit form.
        this.HasBorder = (max <= 131070);
    }
    #endregion
}
