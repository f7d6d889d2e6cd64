/*
 * Holds a sheet's row and column bounds and writes them after the tag 512 and size 14 header.
 * SetRange must run before WriteTo, or all four bounds are written as zero.
 */
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

internal class DimensionsRecord: PacketBase 
{
    private int _firstRow;
    private int _lastRow;
    private ushort _firstColumn;
    private ushort _lastColumn;
    internal DimensionsRecord(Session A_0) 
    {
        kind=A_0;
        Tag(512);
        Size(14);
    }

    /// <summary>
    /// Both last bounds are stored one past the given value, so SetRange(0, 9, 0, 3) writes 10 and
    /// 4.
    /// </summary>
    internal void SetRange(int A_0 , int A_1 , ushort A_2 , ushort A_3) 
    {
        _firstRow=A_0;
        _lastRow=A_1+1;
        _firstColumn=A_2;
        _lastColumn=((ushort)((A_3+1)));
    }

    internal override void WriteTo(BinaryStreamWriter A_0) 
    {
        A_0.Write(Tag());
        A_0.Write(Size());
        A_0.Write(_firstRow);
        A_0.Write(_lastRow);
        A_0.Write(_firstColumn);
        A_0.Write(_lastColumn);
        A_0.Write((ushort)0);
    }
}
