/// <summary>
/// Holds lists of 32-bit and 64-bit entries, and EncodedSize charges 4 bytes per Int32 entry and 8
/// per Int64 entry, so 2 and 3 entries give 8 + 24 = 32. The sized constructor fixes the entry size
/// at 8. ReadRecord reads a SizedEntry and then moves the stream to its start plus EntrySize, so
/// each record consumes exactly EntrySize bytes however much the SizedEntry read. Entries are read
/// and written as Int64 values through BinaryHelper.
/// </summary>
internal class DescriptorRecord : EntryBase {
    internal DescriptorRecord(long size) : base(size) {
        this.SetEntrySize(8L);
    }
    
    internal DescriptorRecord() {
    }
    
    internal int EncodedSize() {
        return (this.Int32Entries().Count * 4) + (this.Int64Entries().Count * 8);
    }
    
    internal System.Collections.ArrayList Int32Entries() {
        return this.int32Entries;
    }
    
    internal System.Collections.ArrayList Int64Entries() {
        return this.int64Entries;
    }
    
    protected override object ReadEntry(System.IO.BinaryReader reader) {
        return BinaryHelper.ReadInt64(reader);
    }
    
    protected override object ReadRecord(System.IO.BinaryReader reader) {
        long num = reader.BaseStream.Position;
        SizedEntry result = new SizedEntry();
        result.Read(reader);
        reader.BaseStream.Position = (num + this.EntrySize());
        return result;
    }
    
    protected override void WriteInt64Entry(System.IO.BinaryWriter writer, object value) {
        BinaryHelper.WriteInt64(writer, ((long)(value)));
    }
    
    protected override void WriteRecord(System.IO.BinaryWriter writer, object value) {
        SizedEntry temp = ((SizedEntry)(value));
        temp.Write(writer);
    }
}
