/*
 * Reads and writes a fixed five-value header in which only the version can vary. ReadContent takes
 * five values through BinaryHelper.pvh and throws an Exception with an empty message unless they
 * are 0, any version, 0x40, 0 and 10. WriteContent emits the same sequence in the same order
 * through BinaryHelper.pvf.
 */
using System;
using System.IO;
using LanvoDex;

internal class CurveHeader : RecordBase
{
    private int version;

    public CurveHeader()
    {
    }

    internal int Version
    {
        get { return version; }
        set { version = value; }
    }

    protected override void ReadContent(BinaryReader br)
    {
        int reserved = BinaryHelper.pvh(br);
        if (reserved != 0)

        { throw new Exception(""); }

        this.version = BinaryHelper.pvh(br);

        int wTabStops = BinaryHelper.pvh(br);
        if (wTabStops != 0x40)

        { throw new Exception(""); }

        int wTabStops2 = BinaryHelper.pvh(br);
        if (wTabStops2 != 0)

        { throw new Exception(""); }

        int lcb = BinaryHelper.pvh(br);
        if (lcb != 10)

        { throw new Exception(""); }
    }

    protected override void WriteContent(System.IO.BinaryWriter bw)
    {
        BinaryHelper.pvf(bw, 0);
        BinaryHelper.pvf(bw, version);
        // 64 is the 0x40 that ReadContent requires in the third position.
        BinaryHelper.pvf(bw, 64);
        BinaryHelper.pvf(bw, 0);
        BinaryHelper.pvf(bw, 10);
    }
}
