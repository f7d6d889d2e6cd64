/*
 * Serializes a record made of a header and a segment list. Reading checks the stream against a
 * default flag set, reads the header, then sizes the segment list from two header values before
 * reading it. Writing replaces the header, writes both parts, then seeks back to rewrite the
 * header with the measured length.
 */
using System;
using System.IO;
using System.Linq;
using LanvoDex.Actions;

internal partial class PaddingBlock : RecordBase2
{
    internal SegmentList2 Bounds
    {
        get { return bounds; }
        set { bounds = value; }
    }

    internal ActionModel Header
    {
        get { return header; }
        set { header = value; }
    }

    public static ActionFlags CreateDefault()
    {
        ActionFlags headerBase = new ActionFlags();

        headerBase.uww(3);

        headerBase.uwu(61451);

        return headerBase;
    }

    public PaddingBlock()
    {
        header = new ActionModel();
    }

    protected override void ReadFields(System.IO.BinaryReader A_0)
    {
        int a = 7;
        // Throws unless uwt accepts the stream against a fresh default flag set.
        if (!ActionFlags.uwt(CreateDefault(), A_0))
        {
            throw new Exception(PdfNamedAction.b("", a));
        }

        Header.__n5feceb66ffc86f38d952786c(A_0);
        Bounds = new SegmentList2((int)Header.xel(), (int)Header.xej());
        Bounds.__n5feceb66ffc86f38d952786c(A_0);
    }

    protected override void WriteFields(System.IO.BinaryWriter A_0)
    {
        Header = CreateDefault().uwu();

        Header.xek((short)(Bounds.Segments.Count));

        long position = A_0.BaseStream.Position;
        Header.__n06de973bb45531d52cdbd483(A_0);

        Bounds.__n06de973bb45531d52cdbd483(A_0);
        long position2 = A_0.BaseStream.Position;

        // Back-patches the header: written at 100 and ending at 180, xek gets 72; the stream must
        // support seeking.
        A_0.BaseStream.Position = position;
        Header.xek((long)(position2 - position - 8));
        Header.__n06de973bb45531d52cdbd483(A_0);
        A_0.BaseStream.Position = position2;
    }
}
