partial class MetricsRecord : RecordBase2
{
    internal ushort Version
    {
        get { return this.version; }
        set { this.version = value; }
    }

    /// <summary>
    /// Length has no setter; only ReadFields assigns it, and WriteFields writes back whatever it
    /// holds.
    /// </summary>
    internal ushort Length
    {
        get { return this.length; }
    }

    internal ushort Unit
    {
        get { return this.unit; }
        set { this.unit = value; }
    }

    internal short Left
    {
        get { return this.left; }
        set { this.left = value; }
    }

    internal short Top
    {
        get { return this.top; }
        set { this.top = value; }
    }

    internal short Right
    {
        get { return this.right; }
        set { this.right = value; }
    }

    /// <summary>
    /// Reads nine 16-bit values, 18 bytes in all; the third, fifth and sixth are discarded, and
    /// Left, Top and Right are signed.
    /// </summary>
    protected override void ReadFields(System.IO.BinaryReader @in)
    {
        this.Version = @in.ReadUInt16();
        this.length = @in.ReadUInt16();
        @in.ReadUInt16();
        this.Unit = @in.ReadUInt16();
        @in.ReadUInt16();
        @in.ReadUInt16();
        this.Left = @in.ReadInt16();
        this.Top = @in.ReadInt16();
        this.Right = @in.ReadInt16();
    }

    protected override void WriteFields(System.IO.BinaryWriter @out)
    {
        @out.Write(this.Version);
        @out.Write(this.Length);
        // The slots skipped on read are written as the fixed values 1, 0xf and 0, so whatever the
        // input held there is not kept.
        @out.Write((short)1);
        @out.Write(this.Unit);
        @out.Write((ushort)0xf);
        @out.Write((ushort)0);
        @out.Write(this.Left);
        @out.Write(this.Top);
        @out.Write(this.Right);
    }
}
