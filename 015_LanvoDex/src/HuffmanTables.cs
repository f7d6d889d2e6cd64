/// <summary>
/// Plain container whose arrays are preallocated with fixed sizes (18, 17, 256 and 256) and tied to
/// an owning HuffmanTable; nothing here fills them.
/// </summary>
internal class HuffmanTables
{
    public HuffmanTable Owner;
    public int[] FirstCodes = new int[17 + 1];
    public int[] SymbolOffsets = new int[16 + 1];
    public int[] Symbols = new int[256];
    public byte[] SymbolBits = new byte[256];
    public HuffmanTables()
    {
    }
}
