/*
 * Builds a fixed default header, rejects any read header that does not match it, and derives an
 * index record holding the hyt() count, with an empty body.
 */
using System;
using System.IO;

internal class ActionRecord : RecordBase {
    public static RecordHeader CreateDefaultHeader() {
        RecordHeader header = new RecordHeader();
        header.nab(0);
        header.mzz(0xF118);
        return header;
    }

    protected override void ReadHeader(System.IO.BinaryReader reader) {
        // Reading stops with an exception when the stream's header differs from the default
        // header.
        if (!RecordHeader.mzy(CreateDefaultHeader(), reader)) throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", 0xF));
    }

    protected override HeaderRecord CreateIndex() {
        HeaderRecord record = CreateDefaultHeader().mzz();
        // The count is cast to short, so counts above 32767 do not keep their value.
        record.ord((short) hyt().Count);
        return record;
    }

    protected override SerializableBase CreateBody() {
        return new EmptyRecordBody();
    }
}
