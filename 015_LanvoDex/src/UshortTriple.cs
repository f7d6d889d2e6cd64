/// <summary>
/// Three unsigned 16-bit values, each ranging from 0 to 65535.
/// </summary>
internal struct UshortTriple
{
    public ushort First;
    public ushort Second;
    public ushort Third;
}
