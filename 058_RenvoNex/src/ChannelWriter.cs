/// <summary>
/// Adds values to the codec's table, always in segment 0. Flush moves the sorted result into the
/// slot given at construction.
/// </summary>
internal struct ChannelWriter {
    private BaseCodec codec;

    private int slot;

    internal ChannelWriter(BaseCodec codec, int slot) {
        this.codec = codec;
        this.slot = slot;
    }

    internal void Write(ushort key, Operand value) {
        this.codec.lhb.AddEntry(0, key, value);
    }

    internal void Write(ushort key, Packet packet) {
        this.codec.lhb.AddEntry(0, key, packet.gbd());
    }

    internal void Write(ushort key, string text) {
        Packet packet = this.codec.lhg(false, text);
        this.codec.lhb.AddEntry(0, key, packet.gbd());
    }

    internal void Write(ushort key, CharSegment text) {
        Packet packet = this.codec.lhg(false, text);
        this.codec.lhb.AddEntry(0, key, packet.gbd());
    }

    internal void Write(ushort key, char[] buffer, int offset, int length) {
        Packet packet = this.codec.lhg(false, new CharSegment(buffer, offset, length));
        this.codec.lhb.AddEntry(0, key, packet.gbd());
    }

    internal void Write(ushort key, TableRowRef row) {
        // The reference count is raised before the row key is stored in the table.
        row.AddRef();
        this.codec.lhb.AddEntry(0, key, row.ToKey);
    }

    internal void Write(ushort key, out Token token) {
        TableRowRef row = this.codec.lhe(false, out token);
        this.codec.lhb.AddEntry(0, key, row.ToKey);
    }

    internal void Flush() {
        // CopyAll resets the table, so each Flush starts a fresh batch.
        this.codec.lhb.CopyAll(out this.codec.lha.kdr[this.slot].kfk, out this.codec.lha.kdr[this.slot].kfi, out this.codec.lha.kdr[this.slot].kfj);
    }
}
