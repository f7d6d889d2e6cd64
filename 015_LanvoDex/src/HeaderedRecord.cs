/*
 * Record made of a fixed leading template, a PackedHeader and a 32-bit length. Reading checks the
 * stream against CreateTemplate and throws on a mismatch, then reads the header and length.
 * Writing rebuilds the header from the template before emitting it.
 */
using System;
using System.IO;
internal partial class HeaderedRecord : SerializableBase {
    public PackedHeader Header {
        get { return header; }
        set { header = value; }
    }
    public long Length {
        get { return length; }
        set { length = value; }
    }
    public static ValueStore CreateTemplate() {
        ValueStore template = new ValueStore();
        template.ReplaceExtraShort(0);
        template.ReplaceShort((short)0);
        template.ReplaceInt(61460);
        template.ReplaceLong(8L);
        return template;
    }
    protected override void ReadPayload(System.IO.BinaryReader reader) {
        int key = 17;
        if (!ValueStore.ReadAndMatch(CreateTemplate(), reader)) {
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", key));
        }
        Header.Read(reader);
        this.Length = BinaryHelper.ReadUInt32AsLong(reader);
    }
    protected override void WritePayload(System.IO.BinaryWriter writer) {
        // The header always comes from the template on write, so any Header assigned earlier is
        // replaced. Length is written as given.
        this.Header = CreateTemplate().BuildValueRecord();
        Header.Write(writer);
        BinaryHelper.WriteInt32FromLong(writer, Length);
    }
    public HeaderedRecord() {
        header = new PackedHeader();
    }
}
