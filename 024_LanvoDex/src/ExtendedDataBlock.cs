/*
 * Reads and writes a record whose body is an ExtraData block followed by four raw bytes. Read
 * first checks the stream against the header built by CreateDefault, and Write emits the two parts
 * in the order Read consumes them.
 */
using System;
using System.IO;

internal class ExtendedDataBlock : RecordBase
{
    public ExtendedDataBlock()
    {
        adsd = new byte[4];
        adsc = new ExtraData();
    }
    public static RecordHeader CreateDefault()
    {
        RecordHeader result = new RecordHeader();
        result.uax(0);
        result.uav((short)0);
        result.uav(0xf011);
        result.uau(4L);
        return result;
    }
    protected override void Read(BinaryReader A_0)
    {
        // If the check against the default header fails, nothing of the body is read.
        if (!RecordHeader.uau(CreateDefault(), A_0))
        {
            throw new Exception(LanvoDex.Actions.PdfNamedAction.b(
                "\u00C9\u01AC\u056D\u076C\u090F\u0A89\u0B49\u0CEE", 15));
        }
        adsc.__n5feceb66ffc86f38d952786c(A_0);
        // These bytes replace the zeroed array from the constructor.
        adsd = A_0.ReadBytes(4);
    }
    protected override void Write(BinaryWriter A_0)
    {
        adsc.__n06de973bb45531d52cdbd483(A_0);
        A_0.Write(adsd);
    }
}
