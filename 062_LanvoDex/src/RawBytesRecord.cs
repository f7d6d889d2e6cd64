/// <summary>
/// A record holding one byte block: Read takes the constructor's length in bytes, or fewer at
/// stream end, and Write emits whatever data is currently set, writing nothing when it is null.
/// </summary>
internal class RawBytesRecord : BinaryRecord {
    private byte[] data;
    private readonly int length;
    internal RawBytesRecord(int length) {
        this.length = length;
    }
    public byte[] Data() {
        return data;
    }
    public void SetData(byte[] value) {
        data = value;
    }
    protected override void Read(System.IO.BinaryReader reader) {
        SetData(reader.ReadBytes(length));
    }
    protected override void Write(System.IO.BinaryWriter writer) {
        if (Data() != null) {
            writer.Write(Data());
        }
    }
}
