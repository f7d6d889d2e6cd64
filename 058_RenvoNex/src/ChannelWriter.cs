/// <summary>
/// Buffers key/value writes in the codec's SecondaryBuffer, always under segment key 0, and then
/// copies them out to one backend slot. Before buffering, the codec turns text, character ranges
/// and packets into an operand. Flush moves everything buffered into the slot chosen at
/// construction. That copy empties the buffer, so all writes meant for a slot must come before its
/// Flush.
/// </summary>
internal struct ChannelWriter {
    private BaseCodec codec;

    private int slot;

    internal ChannelWriter(BaseCodec codec, int slot) {
        this.codec = codec;
        this.slot = slot;
    }

    internal void Write(ushort key, Operand value) {
        this.codec.SecondaryBuffer.AddEntry(0, key, value);
    }

    internal void Write(ushort key, Packet packet) {
        this.codec.SecondaryBuffer.AddEntry(0, key, packet.gbd());
    }

    internal void Write(ushort key, string text) {
        Packet packet = this.codec.GetSymbolByName(false, text);
        this.codec.SecondaryBuffer.AddEntry(0, key, packet.gbd());
    }

    internal void Write(ushort key, CharSegment text) {
        Packet packet = this.codec.GetSymbol(false, text);
        this.codec.SecondaryBuffer.AddEntry(0, key, packet.gbd());
    }

    internal void Write(ushort key, char[] buffer, int offset, int length) {
        Packet packet = this.codec.GetSymbol(false, new CharSegment(buffer, offset, length));
        this.codec.SecondaryBuffer.AddEntry(0, key, packet.gbd());
    }

    internal void Write(ushort key, TableRowRef row) {
        row.AddRef();
        this.codec.SecondaryBuffer.AddEntry(0, key, row.ToKey);
    }

    internal void Write(ushort key, out ColorSpace token) {
        TableRowRef row = this.codec.ResolveTarget(false, out token);
        this.codec.SecondaryBuffer.AddEntry(0, key, row.ToKey);
    }

    internal void Flush() {
        // Overwrites the slot's Values, State and Flags outright. When nothing is buffered, Values
        // becomes null.
        this.codec.SecondaryBuffer.CopyAll(out this.codec.Backend.Slots[this.slot].Values, out this.codec.Backend.Slots[this.slot].State, out this.codec.Backend.Slots[this.slot].Flags);
    }
}
