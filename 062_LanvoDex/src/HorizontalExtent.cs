/*
 * Holds a left and a right value, each stored as an unsigned 16-bit field with left first.
 */
using System.IO;

internal class HorizontalExtent : RecordBase
{
    private int _xaLeft;
    private int _xaRight;
    internal int GetLeft()
    {
        return this._xaLeft;
    }
    internal void SetLeft(int A_0)
    {
        this._xaLeft = A_0;
    }
    internal int GetRight()
    {
        return this._xaRight;
    }
    internal void SetRight(int A_0)
    {
        this._xaRight = A_0;
    }
    protected override void ReadFields(BinaryReader A_0)
    {
        // Values read here stay within 0 to 65535. Values given to the setters are passed to
        // WriteUInt16 as they are.
        this.SetLeft(BinaryHelper.ReadUInt16(A_0));
        this.SetRight(BinaryHelper.ReadUInt16(A_0));
    }
    protected override void WriteFields(BinaryWriter A_0)
    {
        BinaryHelper.WriteUInt16(A_0, this.GetLeft());
        BinaryHelper.WriteUInt16(A_0, this.GetRight());
    }
}
