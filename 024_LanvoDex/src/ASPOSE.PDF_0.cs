internal partial class RecordEntry : SerializableBase
{
    public int GetVersion()
    {
        return this.version;
    }

    public byte GetFlags()
    {
        return this.flags;
    }

    public NestedRecord GetNested()
    {
        return this.nested;
    }

    protected override void Deserialize(System.IO.BinaryReader A_0)
    {
        this.version = A_0.ReadInt32();
        // The packed word holds flags in bits 0–3, isMarked in bit 4, hasNested in bit 5 and
        // extraBits in bits 6–13; for example, 101 gives flags 5, unmarked, nested, extraBits 1.
        uint num2 = A_0.ReadUInt32();
        this.flags = (byte)(num2 & 15u);
        this.isMarked = ((num2 & 16u) == 16u);
        this.hasNested = ((num2 & 32u) == 32u);
        this.extraBits = (byte)(num2 >> 6 & 255u);
        // The nested record is present only when bit 5 is set, so Serialize writes it under the
        // same condition.
        if (!this.hasNested)
        {
            return;
        }
        this.nested = new NestedRecord();
        this.nested.Read(A_0);
    }

    protected override void Serialize(System.IO.BinaryWriter A_0)
    {
        A_0.Write(this.version);
        // Rebuilds the bit layout that Deserialize unpacks, keeping the field order the same.
        A_0.Write((uint)(this.flags | (this.isMarked ? 16 : 0) | (this.hasNested ? 32 : 0)) | (uint)((uint)this.extraBits << 6));
        if (!this.hasNested)
        {
            return;
        }
        this.nested.Write(A_0);
    }
}
