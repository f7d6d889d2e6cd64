/// <summary>
/// Reads and writes a record made of an Id, then a packed 32-bit word holding Level, two flags and
/// a tag, then a nested ContainerRecord2 only when the child bit is set. The reader unpacks the
/// bits and the writer packs them back in the same order.
/// </summary>
internal class ChunkRecord2 : SerializableBase
{
    // Fields
    private bool flag;
    private bool hasChild;
    private byte tag;
    // Properties
    public int Id { get; private set; }
    public byte Level { get; private set; }
    public ContainerRecord2 Child { get; private set; }
    // Constructors
    public ChunkRecord2()
    { }

    // Methods
    protected override void SerializeBody(System.IO.BinaryReader binaryReader)
    {
        this.Id = binaryReader.ReadInt32();
        uint num = binaryReader.ReadUInt32();
        // Bits 0–3 are Level, bit 4 is flag, bit 5 is hasChild and bits 6–13 are tag. For example,
        // 485 gives Level 5, flag false, hasChild true and tag 7.
        this.Level = (byte)(num & 15u);
        this.flag = ((num & 16u) == 16u);
        this.hasChild = ((num & 32u) == 32u);
        this.tag = (byte)(num >> 6 & 255u);
        if (this.hasChild)
        {
            this.Child = new ContainerRecord2();
            this.Child.__n5feceb66ffc86f38d952786c(binaryReader);
        }
    }

    protected override void SerializeBody(System.IO.BinaryWriter binaryWriter)
    {
        binaryWriter.Write(this.Id);
        // Packs the fields in reverse of the unpacking above, so a value that was read is written
        // back with the same layout.
        uint value = (uint)(this.Level | (this.flag ? 16 : 0) | (this.hasChild ? 32 : 0)) | (uint)this.tag << 6;
        binaryWriter.Write(value);
        if (this.hasChild)
            this.Child.Write(binaryWriter);
    }
}
