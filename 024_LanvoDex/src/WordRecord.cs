internal partial class WordRecord : RecordBase {
    [System.Runtime.CompilerServices.SpecialName]
    internal ushort GetFirstWord() { return airv; }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetFirstWord(ushort value) { airv = value; }
    /// <summary>
    /// The second word has only a getter; Read stores it straight into airw.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal ushort GetSecondWord() { return airw; }
    [System.Runtime.CompilerServices.SpecialName]
    internal ushort GetThirdWord() { return airx; }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetThirdWord(ushort value) { airx = value; }
    [System.Runtime.CompilerServices.SpecialName]
    internal short GetFirstShort() { return airy; }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetFirstShort(short value) { airy = value; }
    [System.Runtime.CompilerServices.SpecialName]
    internal short GetSecondShort() { return airz; }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetSecondShort(short value) { airz = value; }
    [System.Runtime.CompilerServices.SpecialName]
    internal short GetThirdShort() { return aisa; }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetThirdShort(short value) { aisa = value; }
    /// <summary>
    /// Read takes nine 16-bit values, 18 bytes in all. The third, fifth and sixth are read and
    /// discarded, and the other six go into the fields in stream order.
    /// </summary>
    protected override void Read(System.IO.BinaryReader reader) { SetFirstWord(reader.ReadUInt16()); airw = reader.ReadUInt16(); reader.ReadUInt16(); SetThirdWord(reader.ReadUInt16()); reader.ReadUInt16(); reader.ReadUInt16(); SetFirstShort(reader.ReadInt16()); SetSecondShort(reader.ReadInt16()); SetThirdShort(reader.ReadInt16()); }
    /// <summary>
    /// Write puts the constants 1, 15 and 0 into the three discarded positions. A record read from
    /// a stream holding other values there is therefore written back with these constants instead.
    /// The remaining fields go out in Read's order, two little-endian bytes each, as BinaryWriter
    /// writes them.
    /// </summary>
    protected override void Write(System.IO.BinaryWriter writer) { writer.Write(GetFirstWord()); writer.Write(GetSecondWord()); writer.Write((short)1); writer.Write(GetThirdWord()); writer.Write((ushort)15); writer.Write((ushort)0); writer.Write(GetFirstShort()); writer.Write(GetSecondShort()); writer.Write(GetThirdShort()); }
    public WordRecord() { }
}
