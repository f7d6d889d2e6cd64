/// <summary>
/// Holds two flag words, six sizes, seven native-sized handles and two MemorySection values. When
/// marshaled, the order of the struct's fields sets their native layout.
/// </summary>
internal struct NativeBufferInfo
{
    public uint Flags1;
    public uint Flags2;
    public nint Handle1;
    public MemorySection Section;
    public nint Handle2;
    public uint Size1;
    public nint Handle3;
    public uint Size2;
    public nint Handle4;
    public uint Size3;
    public nint Handle5;
    public uint Size4;
    public nint Handle6;
    public uint Size5;
    public uint Size6;
    public MemorySection Region;
    public nint Handle7;
}
