/// <summary>
/// An encoding whose base receives one shared static integer table.
/// </summary>
internal class SymbolEncoding2 : BaseEncoding
{
    private static readonly System.Collections.Hashtable defaultTable = new System.Collections.Hashtable();

    static SymbolEncoding2()
    {
        // Filled once by the static constructor, before any instance exists.
        defaultTable.Add(61623, 8226);
        defaultTable.Add(0, 32);
        defaultTable.Add(8899, 8746);
        defaultTable.Add(8901, 8729);
    }
    public SymbolEncoding2() : base(defaultTable)
    {
    }
}
