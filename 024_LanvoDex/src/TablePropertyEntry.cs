/*
 * Serializes one table property record as a fixed sequence: a cell-properties block, a 16-bit
 * count, then four border records. Read and Write handle the fields in the same order, so a loaded
 * entry writes back in the layout it was read from.
 */
using System.IO;

internal class TablePropertyEntry : RecordBase
{
    internal const int MaxSlots = 20;

    private CellProperties header;

    private int count;

    private BorderRecord body;

    private BorderRecord footer;

    private BorderRecord trailer;

    private BorderRecord index;

    internal CellProperties Header
    {
        get { return header; }
        set { header = value; }
    }

    internal int Count
    {
        get { return count; }
        set { count = value; }
    }

    internal BorderRecord Body
    {
        get { return body; }
        set { body = value; }
    }

    internal BorderRecord Footer
    {
        get { return footer; }
        set { footer = value; }
    }

    internal BorderRecord Trailer
    {
        get { return trailer; }
        set { trailer = value; }
    }

    internal BorderRecord Index
    {
        get { return index; }
        set { index = value; }
    }

    /// <summary>
    /// Creates fresh objects on each call, replacing whatever the properties held before, and reads
    /// the fields strictly in stream order.
    /// </summary>
    protected override void Read(BinaryReader A_0)
    {
        Header = new CellProperties();
        Header.ReadFrom(A_0);
        Count = ByteConverter.ReadUInt16(A_0);
        Body = new BorderRecord();
        Body.ReadFrom(A_0);
        Footer = new BorderRecord();
        Footer.ReadFrom(A_0);
        Trailer = new BorderRecord();
        Trailer.ReadFrom(A_0);
        Index = new BorderRecord();
        Index.ReadFrom(A_0);
    }

    /// <summary>
    /// Header, Body, Footer, Trailer and Index must all be set first, by Read or the setters,
    /// because each is used directly with no null check.
    /// </summary>
    protected override void Write(BinaryWriter A_0)
    {
        Header.WriteTo(A_0);
        ByteConverter.WriteUInt16(A_0, Count);
        Body.WriteTo(A_0);
        Footer.WriteTo(A_0);
        Trailer.WriteTo(A_0);
        Index.WriteTo(A_0);
    }

    public TablePropertyEntry()
    {
    }
}
