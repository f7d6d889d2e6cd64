/// <summary>
/// Holds a byte payload and serializes it as a 16-byte GUID, a 32-bit length and then the bytes;
/// reading restores only the payload.
/// </summary>
internal class ParagraphRecord : Serializable2 {
    private byte[] data;
    private static System.Guid recordId;
    internal ParagraphRecord(int type,int length) : base(type,length) {
    }
    /// <summary>
    /// The extra 20 covers the 16 GUID bytes and the 4-byte length prefix, so a 5-byte payload
    /// gives 25.
    /// </summary>
    internal ParagraphRecord(int type,byte[] bytes) : base(type,bytes.Length+20) {
        this.data=bytes;
    }
    internal override void __n5feceb66ffc86f38d952786c(System.IO.BinaryReader reader) {
        // The GUID is read only to advance past it and is not compared with recordId.
        new System.Guid(reader.ReadBytes(16));
        int length=reader.ReadInt32();
        this.data=reader.ReadBytes(length);
    }
    internal override void __n5feceb66ffc86f38d952786c(System.IO.BinaryWriter writer) {
        // Writes the shared static GUID, not the one read in.
        writer.Write(recordId.ToByteArray());
        writer.Write(this.data.Length);
        writer.Write(this.data);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal byte[] __n5feceb66ffc86f38d952786c() {
        return this.data;
    }
    static ParagraphRecord() {
        recordId = new System.Guid(WelriTec.Collections.ColumnCollection.b("",10));
    }
}
