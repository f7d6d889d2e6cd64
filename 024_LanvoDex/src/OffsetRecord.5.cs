partial class OffsetRecord : RecordBase2
{
    internal int Start
    {
        get { return this.start; }
        set { this.start = value; }
    }

    internal int End
    {
        get { return this.end; }
        set { this.end = value; }
    }

    internal int Width
    {
        get { return this.width; }
        set { this.width = value; }
    }

    internal int Height
    {
        get { return this.height; }
        set { this.height = value; }
    }

    /// <summary>
    /// Reads four little-endian 32-bit integers, 16 bytes, in the order End, Height, Width, Start,
    /// which differs from the property order; WriteFields uses the same order so records
    /// round-trip.
    /// </summary>
    protected override void ReadFields(System.IO.BinaryReader @in)
    {
        this.End = @in.ReadInt32();
        this.Height = @in.ReadInt32();
        this.Width = @in.ReadInt32();
        this.Start = @in.ReadInt32();
    }

    /// <summary>
    /// Any change to this order must be made in ReadFields too.
    /// </summary>
    protected override void WriteFields(System.IO.BinaryWriter @out)
    {
        @out.Write(this.End);
        @out.Write(this.Height);
        @out.Write(this.Width);
        @out.Write(this.Start);
    }
}
