/// <summary>
/// Wraps a RecordCollection behind a RecordHeader whose identifying fields come from CreateDefault.
/// Reading checks those fields against the stream, then takes the header and sizes the payload from
/// it. Writing emits the header twice: first as a placeholder, then again with the measured length.
/// </summary>
internal class SizedRecord : BinaryRecord {
    private RecordCollection payload;
    private RecordHeader header = new RecordHeader();

    internal RecordCollection Payload {
        get { return payload; }
        set { payload = value; }
    }

    internal RecordHeader Header {
        get { return header; }
        set { header = value; }
    }

    public static MatchCriteria CreateDefault() {
        MatchCriteria criteria = new MatchCriteria();
        criteria.SetShortFlag(3);
        criteria.SetIntId(61451);
        return criteria;
    }

    protected override void ReadContent(System.IO.BinaryReader reader) {
        int key = 0;
        if (!MatchCriteria.Matches(CreateDefault(), reader)) {
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.DecryptString("", key));
        }
        Header.ReadFrom(reader);
        // Header Offset is passed as the payload size and Level as its item count.
        Payload = new RecordCollection((int)Header.Offset, Header.Level);
        Payload.ReadFrom(reader);
    }

    protected override void WriteContent(System.IO.BinaryWriter writer) {
        Header = CreateDefault().BuildEntry();
        // Level records the number of payload items.
        Header.Level = (short)Payload.Items.Count;
        long start = writer.BaseStream.Position;
        Header.WriteTo(writer);
        Payload.WriteTo(writer);
        long end = writer.BaseStream.Position;
        writer.BaseStream.Position = start;
        // Offset becomes the bytes written minus 8; for start 100 and end 148 it is 40. The
        // rewrite needs a seekable stream.
        Header.Offset = end - start - 8L;
        Header.WriteTo(writer);
        // Returns to the end so later writes follow the payload.
        writer.BaseStream.Position = end;
    }
}
