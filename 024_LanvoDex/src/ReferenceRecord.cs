/// <summary>
/// Serializes a record made of a HeaderRecord and a second value. Read checks the stream against a
/// freshly built default TagMap and then reads both fields. Write emits the same two fields in the
/// same order.
/// </summary>
internal class ReferenceRecord : RecordBase2 {
    internal ReferenceRecord() {
        acwg = new HeaderRecord();
    }
    public static TagMap CreateDefaultHeader() {
        TagMap header = new TagMap();
        header.tnw(0);
        header.tnv(15);
        header.tnu((short)0);
        header.tnu(61453);
        header.tnt(4L);
        return header;
    }
    protected override void Read(System.IO.BinaryReader reader) {
        int a = 6;
        // If the check fails, an exception is thrown before either field is read.
        if (!TagMap.tnt(CreateDefaultHeader(), reader)) {
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", a));
        }
        acwg.__n5feceb66ffc86f38d952786c(reader);
        acwf = BinaryHelper.hnd(reader);
    }
    protected override void Write(System.IO.BinaryWriter writer) {
        acwg.__n353767b239099863e13ca954(writer);
        BinaryHelper.hnc(writer, acwf);
    }
}
