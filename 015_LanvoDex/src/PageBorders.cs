/*
 * Holds a page-border record made of a type code, an index, a width, a distance and four border
 * lines, moved to and from a binary stream in one fixed field order. Read and Write mirror each
 * other, with unused bytes skipped on read and filled with zeros on write.
 */
using System;
using System.IO;
using LanvoDex.General.Paper.Word;

internal partial class PageBorders : RecordBase
{
    internal short TypeCode
    {
        get
        {
            return wzs;
        }
        set
        {
            wzs = value;
        }
    }
    internal short Index
    {
        get
        {
            return wzt;
        }
        set
        {
            wzt = value;
        }
    }
    internal int Width
    {
        get
        {
            return wzu;
        }
        set
        {
            wzu = value;
        }
    }        
    internal int Distance
    {
        get
        {
            return wzv;
        }
        set
        {
            wzv = value;
        }
    }
    internal BorderLine Top
    {
        get
        {
            return wzw;
        }
        set
        {
            wzw = value;
        }
    }
    internal BorderLine Left
    {
        get
        {
            return wzx;
        }
        set
        {
            wzx = value;
        }
    }
    internal BorderLine Bottom
    {
        get
        {
            return wzy;
        }
        set
        {
            wzy = value;
        }
    }
    internal BorderLine Right
    {
        get
        {
            return wzz;
        }
        set
        {
            wzz = value;
        }
    }

    /// <summary>
    /// All four lines exist from construction because Read and Write call into them in place;
    /// setting one to null through its property makes either method throw.
    /// </summary>
    public PageBorders()
    {
        wzw = new BorderLine();
        wzx = new BorderLine();
        wzy = new BorderLine();
        wzz = new BorderLine();
    }

    protected override void Read(BinaryReader reader)
    {
        TypeCode = reader.ReadInt16();
        Index = reader.ReadInt16();
        Width = BinaryHelper.hmg(reader);
        Distance = BinaryHelper.hmg(reader);

        // These 10 bytes, like the 4 at the end, are discarded on read and written back as zeros,
        // so whatever they held is lost on a round trip.
        reader.ReadBytes(10);

        // Order is Top, Left, Bottom, Right, and Write keeps the same order.
        Top.Read(reader);
        Left.Read(reader);
        Bottom.Read(reader);
        Right.Read(reader);

        reader.ReadBytes(4);
    }

    protected override void Write(BinaryWriter writer)
    {
        writer.Write(TypeCode);
        writer.Write(Index);
        BinaryHelper.hme(writer, Width);
        BinaryHelper.hme(writer, Distance);
        writer.Write(new byte[10]);
        Top.Write(writer);
        Left.Write(writer);
        Bottom.Write(writer);
        Right.Write(writer);
        writer.Write(new byte[4]);
    }
}
