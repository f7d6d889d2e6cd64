/*
 * Reads four bytes as origin X, height, width, and a fourth byte whose high four bits become
 * origin Y; Write emits the same four values back in that order. The backing fields have names
 * unrelated to their accessors, so go by the accessors to tell which value is which.
 */
using System.IO;

internal class MruColorRecord : TableRecord
{
    internal MruColorRecord()
    {
    }

    /// <summary>
    /// The arguments follow the stream order: A_0 is origin X, A_1 height, A_2 width and A_3
    /// filled; A_2 sets the width field and A_1 the height field.
    /// </summary>
    internal MruColorRecord(short A_0, short A_1, short A_2, bool A_3)
    {
        this.endCode = A_0;
        this.deltaId = A_2;
        this.rangeOffset = A_1;
        this.idEmittted = A_3;
    }

    internal short GetWidth()
    {
        return this.deltaId;
    }

    internal void SetWidth(short A_0)
    {
        this.deltaId = A_0;
    }

    internal bool IsFilled()
    {
        return this.idEmittted;
    }

    internal void SetFilled(bool A_0)
    {
        this.idEmittted = A_0;
    }

    internal short GetHeight()
    {
        return this.rangeOffset;
    }

    internal void SetHeight(short A_0)
    {
        this.rangeOffset = A_0;
    }

    internal short GetOriginX()
    {
        return this.endCode;
    }

    internal void SetOriginX(short A_0)
    {
        this.endCode = A_0;
    }

    public byte GetOriginY()
    {
        return this.originY;
    }

    public void SetOriginY(byte A_0)
    {
        this.originY = A_0;
    }

    protected override void Read(BinaryReader A_0)
    {
        this.SetOriginX(TrueTypePdfFont.ReadByte(A_0));
        this.SetHeight(TrueTypePdfFont.ReadByte(A_0));
        this.SetWidth(TrueTypePdfFont.ReadByte(A_0));
        short num = TrueTypePdfFont.ReadByte(A_0);
        // Mask 240 keeps the high four bits and drops the low four; for example, a fourth byte of
        // 0x5A stores origin Y as 0x50.
        this.SetOriginY((byte)((int)num & 240));
        this.SetFilled((((int)num << 3 & 1) == 8) ? true : false);
    }

    protected override void Write(BinaryWriter A_0)
    {
        TrueTypePdfFont.WriteByte(A_0, this.GetOriginX());
        TrueTypePdfFont.WriteByte(A_0, this.GetHeight());
        TrueTypePdfFont.WriteByte(A_0, this.GetWidth());
        // Writes origin Y as the fourth byte; after a Read, its low four bits are always zero
        // because of the mask.
        TrueTypePdfFont.WriteByte(A_0, (short)this.GetOriginY());
    }

    private short deltaId;

    private bool idEmittted;

    private short rangeOffset;

    private short endCode;

    private byte originY;
}
