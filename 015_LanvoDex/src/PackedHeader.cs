using System.IO;

internal partial class PackedHeader : RecordBase
{
    internal short Level
    {
        get => this.vnw;
        set => this.vnw = value;
    }

    internal long Offset
    {
        get => this.vnx;
        set => this.vnx = value;
    }

    internal int Index
    {
        get => this.vny;
        set => this.vny = value;
    }

    internal short Kind
    {
        get => this.vnz;
        set => this.vnz = value;
    }

    protected override void ReadFrom(BinaryReader reader)
    {
        long packed = BinaryHelper.hmf(reader);
        this.Kind = (short)(packed & 15L);
        this.Level = (short)(packed >> 4 & 4095L);
        this.Index = (int)(packed >> 16);
        this.Offset = BinaryHelper.hmf(reader);
    }

    protected override void WriteTo(BinaryWriter writer)
    {
        long packed = this.Index << 16 | this.Level << 4 | this.Kind;
        BinaryHelper.hme(writer, packed);
        BinaryHelper.hme(writer, this.Offset);
    }

    public PackedHeader()
    {
    }
}
