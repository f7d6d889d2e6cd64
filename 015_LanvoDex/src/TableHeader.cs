/*
 * Serializes a header record. Reading checks the stream against the fixed prefix from
 * CreateDefault, then reads a DrawingRecordHeader and a length via ReadUInt32AsLong. Writing
 * rebuilds the header from that same default before writing it and the length.
 */
using Spire.License;
using LanvoDex.Actions;
using System;
using System.Printing;
using System.IO;
using System.IO.Packaging;
using System.Security.Permissions;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Threading;

internal class TableHeader : SerializableBase
{
    private DrawingRecordHeader header;
    private long length;

    public static ValueStore CreateDefault()
    {
        ValueStore tx = new ValueStore();
        tx.ReplaceExtraShort(0);
        tx.ReplaceShort(0);
        tx.ReplaceInt(61456);
        tx.ReplaceLong(4L);
        return tx;
    }

    protected override void SerializeBody(BinaryReader reader)
    {
        int a = 0x3;

        if (!ValueStore.ReadAndMatch(CreateDefault(), reader))
        {
            // A prefix mismatch throws before the header or length are touched.
            throw new Exception(PdfNamedAction.b("toostfwqfy", a));
        }

        this.header.Read(reader);
        this.length = BinaryHelper.ReadUInt32AsLong(reader);
    }

    protected override void SerializeBody(BinaryWriter writer)
    {
        // The header field is overwritten on every write, so values read earlier are not kept.
        this.header = CreateDefault().BuildValueRecord();
        this.header.Write(writer);
        BinaryHelper.WriteInt32FromLong(writer, this.length);
    }

    public TableHeader()
    {
        this.header = new DrawingRecordHeader();
    }
}
