/// <summary>
/// Reads and writes a record whose header holds an optional 0xFFFF wide marker, an id, an item kind
/// and a length, followed by raw chunk bytes and one item parsed by the subclass through
/// DeserializeItem. Lengths, chunks and items are kept in three parallel lists, and Serialize
/// writes them back as grouped runs after the header.
/// </summary>
internal abstract class ChunkedRecord : RecordBase {
    private System.Collections.ArrayList lengths;
    private System.Collections.ArrayList chunks;
    private System.Collections.ArrayList items;

    private int recordId;
    private int itemKind;
    private bool isWide;

    protected ChunkedRecord() {
        lengths = new System.Collections.ArrayList();
        chunks = new System.Collections.ArrayList();
        items = new System.Collections.ArrayList();
        return;
    }

    protected override void Deserialize(System.IO.BinaryReader reader) {
        // A leading 0xFFFF marks the wide form; any other value is not a marker, so the stream is
        // rewound two bytes to read that value again as the id.
        if (BinaryHelper.hyo(reader) == 0xFFFF) {
            this.isWide = true;
        }
        else {
            reader.BaseStream.Position -= 2;
        }

        this.recordId = BinaryHelper.hyo(reader);
        // An id of 0xFFFF means the id needs 32 bits, so rewinding lets ReadInt32 take the marker
        // as its low half.
        if (this.recordId == 0xFFFF) {
            reader.BaseStream.Position -= 2;
            this.recordId = reader.ReadInt32();
        }

        this.itemKind = BinaryHelper.hyo(reader);

        int length;
        if (!this.isWide) {
            length = reader.ReadByte();
        }
        else {
            length = reader.ReadUInt16();
        }

        this.lengths.Add(length);

        int byteCount;
        if (!this.isWide) {
            byteCount = length;
        }
        else {
            // Wide lengths count two-byte units, so a length of 3 reads 6 bytes.
            byteCount = 2 * length;
        }

        byte[] data = reader.ReadBytes(byteCount);

        this.chunks.Add(data);
        // The subclass parses its item from the position just after the chunk bytes.
        this.items.Add(this.DeserializeItem(reader, this.itemKind));
    }

    protected abstract object DeserializeItem(System.IO.BinaryReader reader, int kind);

    protected override void Serialize(System.IO.BinaryWriter writer) {
        if (this.isWide) {
            BinaryHelper.hym(writer, 0xFFFF);
        }

        // Mirrors Deserialize: ids of 0xFFFF and above are written in the 32-bit form.
        if (this.recordId < 0xFFFF) {
            BinaryHelper.hym(writer, this.recordId);
        }
        else {
            writer.Write(this.recordId);
        }

        BinaryHelper.hym(writer, this.itemKind);

        for (int index = 0; index < this.lengths.Count; ++index) {
            if (!this.isWide) {
                writer.Write((byte)(int)this.lengths[index]);
            }
            else {
                BinaryHelper.hym(writer, (int)this.lengths[index]);
            }
        }

        foreach (byte[] chunk in this.chunks) {
            writer.Write(chunk);
        }

        // Each stored item is written through its RecordBase type, after all lengths and chunks.
        foreach (object item in this.items) {
            RecordBase record = item as RecordBase;
            record.__n06de973bb45531d52cdbd483(writer);
        }
    }
}
