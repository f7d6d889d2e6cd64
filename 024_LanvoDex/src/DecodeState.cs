/// <summary>
/// Bundles a uint Marker, an int adrr and a new DataBlock3, starting at zero.
/// </summary>
internal class DecodeState
{
    public uint Marker;
    public int adrr;
    public DataBlock3 adrs;

    public DecodeState()
    {
        Marker = 0u;
        adrr = 0;
        adrs = new DataBlock3();
    }
}
