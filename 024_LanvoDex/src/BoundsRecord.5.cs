internal partial class BoundsRecord : RecordBase {
    [System.Runtime.CompilerServices.SpecialName]
    internal int Left() {
        return agnp;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetLeft(int value) {
        agnp = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal int Top() {
        return agnq;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetTop(int value) {
        agnq = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal int Right() {
        return agnr;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetRight(int value) {
        agnr = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal int Bottom() {
        return agns;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetBottom(int value) {
        agns = value;
    }
    /// <summary>
    /// Reads four Int32 values in the order Top, Bottom, Right, Left, which differs from the
    /// accessor order; WriteBounds must keep this exact sequence or a round trip would swap edges.
    /// </summary>
    protected override void ReadBounds(System.IO.BinaryReader reader) {
        SetTop(reader.ReadInt32());
        SetBottom(reader.ReadInt32());
        SetRight(reader.ReadInt32());
        SetLeft(reader.ReadInt32());
    }
    protected override void WriteBounds(System.IO.BinaryWriter writer) {
        // Writes 16 bytes in the same Top, Bottom, Right, Left order that ReadBounds expects; the
        // values are stored as given, with no check on how the edges relate to each other.
        writer.Write(Top());
        writer.Write(Bottom());
        writer.Write(Right());
        writer.Write(Left());
    }
    public BoundsRecord() {
    }
}
