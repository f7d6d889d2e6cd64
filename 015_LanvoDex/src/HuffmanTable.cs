/// <summary>
/// Holds a 17-entry code-length array, a 256-entry symbol array and a settable flag. The array
/// fields are readonly references, so callers fill the arrays in place rather than replacing them.
/// </summary>
class HuffmanTable
{
    // attributes
    private readonly byte[] _quantizationTableId0 = new byte[17];
    private readonly byte[] _quantizationTableId1 = new byte[256];
    private bool _twoTablesHaveBeenDefined;
    // constructors
    internal HuffmanTable() { }
    // properties
    internal byte[] CodeLengths
    {
        get
        {
            // The live array is returned, so a caller's writes change this table's contents.
            return this._quantizationTableId0;
        }
    }
    internal byte[] SymbolValues
    {
        get
        {
            return this._quantizationTableId1;
        }
    }
    public bool TwoTablesHaveBeenDefined
    {
        get
        {
            return this._twoTablesHaveBeenDefined;
        }
        set
        {
            this._twoTablesHaveBeenDefined = value;
        }
    }
}
