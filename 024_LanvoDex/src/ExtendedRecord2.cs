internal partial class ExtendedRecord2 : RecordBase
{
    [System.Runtime.CompilerServices.SpecialName]
    public int Code(){return code;}
    [System.Runtime.CompilerServices.SpecialName]
    public byte Kind(){return kind;}
    [System.Runtime.CompilerServices.SpecialName]
    public StreamSection Extra(){return extra;}

    protected override void ReadBody(
        System.IO.BinaryReader reader)
    {
        this.code = reader.ReadInt32();
        uint flags = reader.ReadUInt32();
        // Bits 0–3 of the flags word hold kind, bit 4 the hidden flag, bit 5 the extra flag and
        // bits 6–13 the level; for example 0x1A5 gives kind 5, not hidden, extra present, level 6.
        this.kind = (byte)(flags & 15);
        this.isHidden = (flags & 16) == 16;
        this.hasExtra = (flags & 32) == 32;
        this.level = (byte)(flags >> 6 & 255);
        // The extra section follows in the stream only when bit 5 is set, so it must be read here
        // to keep later reads aligned.
        if (this.hasExtra)
        {
            this.extra = new StreamSection();
            this.extra.Read(
             reader);
        }
    }

    protected override void WriteBody(
        System.IO.BinaryWriter writer)
    {
        writer.Write(this.code);
        // Packs the fields into the same bit layout that ReadBody unpacks, so kind must stay
        // within 0–15 to leave the flag bits untouched.
        writer.Write((uint)(this.kind | (isHidden ? 0x10 : 0) | (hasExtra ? 0x20 : 0)) | (uint)this.level << 6);
        // Written under the same condition ReadBody reads it, so extra must be set whenever
        // hasExtra is true.
        if (this.hasExtra)
            this.extra.Write(writer);
    }
}
