/// <summary>
/// Reads a table made of offsets followed by fixed-size records, with each kind read and written by
/// subclass overrides. RecordSize must be set before Load, because the item count is derived from
/// it and from tableLength. Save writes the offsets list and then the records list as they are,
/// without recomputing anything.
/// </summary>
internal abstract class OffsetRecordTable : BinaryRecord {
    protected long tableLength;
    long recordSize;

    public OffsetRecordTable(long tableLength) {
        this.tableLength = tableLength;
    }

    public OffsetRecordTable() {
    }

    protected override void Load(System.IO.BinaryReader reader) {
        long itemIndex = 0;
        long itemCount;
        long i = 0;

        // Assumes a 4-byte header and a 4-byte offset per item; for example, tableLength 40 with
        // RecordSize 8 gives 36 / 12 = 3 items, so 4 offsets and 3 records are read.
        itemCount = (tableLength - 4) / ((4) + RecordSize);
        // One more offset than items is read, so the last offset follows the final record.
        while (i < itemCount + 1) {
            this.offsets.Add(this.ReadOffset(reader));
            i++;
        }
        // With RecordSize 0, (tableLength - 4) / 4 items are counted, and only offsets are read.
        if (RecordSize > 0) {
            while (itemIndex < itemCount) {
                this.records.Add(this.ReadRecord(reader));
                itemIndex++;
            }
        }
    }

    public long RecordSize {
        get { return recordSize; }
        set { recordSize = value; }
    }

    protected override void Save(System.IO.BinaryWriter writer) {
        foreach (object item in this.offsets) {
            this.WriteOffset((writer), (item));
        }
        foreach (object item in this.records) {
            this.WriteRecord((writer), (item));
        }
    }

    public virtual void SetName(string name) {
    }

    protected abstract object ReadOffset(System.IO.BinaryReader binaryReader);
    protected abstract object ReadRecord(System.IO.BinaryReader binaryReader);
    protected abstract void WriteOffset(System.IO.BinaryWriter binaryWriter, object offset);
    protected abstract void WriteRecord(System.IO.BinaryWriter binaryWriter, object record);

    protected System.Collections.ArrayList offsets = new System.Collections.ArrayList();
    protected System.Collections.ArrayList records = new System.Collections.ArrayList();
}
