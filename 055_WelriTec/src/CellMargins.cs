/*
 * Holds the four margins of one table cell, each stored as a short where -1 means unset, and
 * converts them to and from property records. Read merges one record's value into the sides its
 * bitmask selects. WriteTo emits one six-byte record for each side that is set.
 */
using System;

[CLSCompliant(false)]
internal class CellMargins
{
    private byte cellIndex;
    /// <summary>
    /// -1 marks a side as unset for IsEmpty and WriteTo, so a real margin of -1 cannot be kept.
    /// </summary>
    private short left = -1;
    private short right = -1;
    private short top = -1;
    private short bottom = -1;

    internal short Left
    {
        get { return this.left; }
        set { this.left = value; }
    }

    internal short Right
    {
        get { return this.right; }
        set { this.right = value; }
    }

    internal short Top
    {
        get { return this.top; }
        set { this.top = value; }
    }

    internal short Bottom
    {
        get { return this.bottom; }
        set { this.bottom = value; }
    }

    internal int CellIndex
    {
        get { return (int)this.cellIndex; }
        // Truncates to the byte field, so 300 is stored as 44.
        set { this.cellIndex = (byte)value; }
    }

    internal bool IsEmpty
    {
        get
        {
            if ((int)this.left != -1)
                return false;
            if ((int)this.top != -1)
                return false;
            if ((int)this.bottom != -1)
                return false;
            return (int)this.right == -1;
        }
    }

    internal CellMargins()
    {
    }

    internal CellMargins(SprmRecord record)
    {
        this.Read(record);
    }

    internal void Read(SprmRecord record)
    {
        // Operand bytes: 0 is the cell index, 2 is a side bitmask, and 4-5 hold a 16-bit value in
        // machine byte order. Sides whose bit is clear keep their values, so several records merge
        // into one instance; a mask of 5 sets Top and Bottom.
        this.cellIndex = record.GetOperand()[0];
        byte sides = record.GetOperand()[2];
        short value = BitConverter.ToInt16(record.GetOperand(), 4);
        if (((int)sides & 1) != 0)
            this.Top = value;
        if (((int)sides & 2) != 0)
            this.Left = value;
        if (((int)sides & 4) != 0)
            this.Bottom = value;
        if (((int)sides & 8) != 0)
            this.Right = value;
    }

    /// <summary>
    /// Adds nothing for an empty instance. Each record carries one side bit, so Read of that record
    /// restores only that side.
    /// </summary>
    internal void WriteTo(SprmList list, int sprmCode, int context)
    {
        if ((int)this.top != -1)
            list.Add(this.CreateRecord((byte)1, this.top, sprmCode));
        if ((int)this.left != -1)
            list.Add(this.CreateRecord((byte)2, this.left, sprmCode));
        if ((int)this.bottom != -1)
            list.Add(this.CreateRecord((byte)4, this.bottom, sprmCode));
        if ((int)this.right != -1)
            list.Add(this.CreateRecord((byte)8, this.right, sprmCode));
    }

    internal CellMargins Clone()
    {
        CellMargins margins = new CellMargins();
        margins.bottom = this.Bottom;
        margins.cellIndex = (byte)this.CellIndex;
        margins.left = this.Left;
        margins.right = this.Right;
        margins.top = this.Top;
        return margins;
    }

    private SprmRecord CreateRecord(byte side, short value, int sprmCode)
    {
        byte[] numArray = new byte[6];
        numArray[0] = this.cellIndex;
        // For cell index 255 this byte wraps to 0.
        numArray[1] = (byte)((uint)this.cellIndex + 1U);
        numArray[2] = side;
        numArray[3] = (byte)3;
        BitConverter.GetBytes(value).CopyTo((Array)numArray, 4);
        SprmRecord record = new SprmRecord(sprmCode);
        record.SetOperand(numArray);
        return record;
    }
}
