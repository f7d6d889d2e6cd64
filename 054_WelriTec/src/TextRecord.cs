/// <summary>
/// Object record holding a string; the text constructor passes StringCodec.uqt(text) to the base as
/// its size, and Read decodes the text using the value dqk() returns.
/// </summary>
internal class TextRecord : ObjectRecord {
    private string text;
    internal TextRecord(int id, int size) : base(id, size) {
    }

    internal TextRecord(int id, string text) : base(id, StringCodec.uqt(text)) {
        this.text = text;
    }

    internal override void Read(System.IO.BinaryReader reader) {
        text = StringCodec.uqr(reader, dqk());
    }

    internal override void Write(System.IO.BinaryWriter writer) {
        StringCodec.uqs(text, writer);
    }

    internal string Text {
        get {
            return text;
        }
    }
}
