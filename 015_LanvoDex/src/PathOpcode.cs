internal partial class PathOpcode : SerializableBase
{
    // Properties
    public PathOpcode.Msopathtype Kind { get; set; }
    public PathOpcode.Msopathescape Escape { get; set; }
    public int Value { get; set; }
    // Constructors
    internal PathOpcode()
    { }

    /// <summary>
    /// Builds a non-escape opcode whose Value is the given count. Escape stays at its default.
    /// </summary>
    internal PathOpcode(PathOpcode.Msopathtype msopathtype, int verticesInBytes)
    {
        this.Kind = msopathtype;
        this.Value = verticesInBytes;
    }

    internal PathOpcode(PathOpcode.Msopathtype msopathtype, PathOpcode.Msopathescape msopathescape, int escapeInBytes)
    {
        this.Kind = msopathtype;
        this.Escape = msopathescape;
        this.Value = escapeInBytes;
    }

    // Methods
    protected override void Read(System.IO.BinaryReader binaryReader)
    {
        ushort header = binaryReader.ReadUInt16();

        // The top 3 bits of the 16-bit header select Kind. How the rest of the header splits
        // depends on that kind.
        this.Kind = (Msopathtype)((header >> 13) & 7);

        // For the two escape kinds, bits 8–12 hold Escape and the low 8 bits hold Value. Every
        // other kind uses the whole low 13 bits (mask 8191) as Value.
        if (this.Kind == Msopathtype.msopathClientEscape || this.Kind == Msopathtype.msopathEscape)
        {
            this.Escape = (PathOpcode.Msopathescape)((header >> 8) & 31);
            this.Value = header & 255;
        }
        else
        {
            this.Value = header & 8191;
        }
    }

    protected override void Write20(System.IO.BinaryWriter binaryWriter)
    {
        ushort header;

        if (this.Kind == Msopathtype.msopathClientEscape)
        {
            // Value is OR-ed in without a mask, so it must fit in 8 bits or it overlaps the Escape
            // bits.
            header = (ushort)(((int)this.Kind << 13) | (int)this.Escape << 8 | this.Value);
        }
        else if (this.Kind == Msopathtype.msopathEscape)
        {
            header = (ushort)(((int)this.Kind << 13) | (int)this.Escape << 8 | this.Value);
        }
        else
        {
            // Here Value must fit in 13 bits so that it leaves the Kind bits unchanged.
            header = (ushort)(((int)this.Kind << 13) | this.Value);
        }

        binaryWriter.Write(header);
    }
}
