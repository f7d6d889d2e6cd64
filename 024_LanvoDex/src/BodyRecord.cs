/*
 * Serializes a record made of a fixed header and a long Length. Read first checks the stream
 * against the header from CreateDefaultHeader and throws if it does not match, then reads that
 * header into Body and the length after it. Write always rebuilds Body from the default header
 * before writing it and Length.
 */
using System;
using LanvoDex.Actions;

internal partial class BodyRecord : RecordBase
{
    public ByteBuffer6 Body
    {
        get
        {
            return this.body;
        }
        set
        {
            this.body = value;
        }
    }
    public long Length
    {
        get
        {
            return this.length;
        }
        set
        {
            this.length = value;
        }
    }
    public static KeyCollection2 CreateDefaultHeader()
    {
        KeyCollection2 key;
        key = new KeyCollection2();
        key.SetAltShort((short)0x0);
        key.SetShort(0x0);
        key.SetInt(0xf014);
        key.SetLong(0x8L);
        return key;
    }
    protected override void Read(System.IO.BinaryReader reader)
    {
        int messageId;
        messageId = 0x13;
        if (!KeyCollection2.MatchesStream(BodyRecord.CreateDefaultHeader(), reader))
        {
            throw new Exception(PdfNamedAction.b("", messageId));
        }
        this.Body.__n5feceb66ffc86f38d952786c(reader);
        this.Length = BinaryHelper.iqi(reader);
    }
    protected override void Write(System.IO.BinaryWriter writer)
    {
        // Any Body value set through the property or read earlier is discarded here.
        this.Body = BodyRecord.CreateDefaultHeader().BuildKey();
        this.Body.__n06de973bb45531d52cdbd483(writer);
        BinaryHelper.iqh(writer, this.Length);
    }
    public BodyRecord()
    {
        this.body = new ByteBuffer6();
    }
}
