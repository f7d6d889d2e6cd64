/// <summary>
/// Groups one ObjectTable, StringTable, NameTable and StreamTable, each created along with the
/// instance. Each accessor returns the same object on every call, so all callers share and fill the
/// same four tables.
/// </summary>
internal class ResourceTables
{
    private ObjectTable objectTable = new ObjectTable();
    private StringTable stringTable = new StringTable();
    private NameTable nameTable = new NameTable();
    private StreamTable streamTable = new StreamTable();

    public ResourceTables(bool flag)
    {
    }
    [System.Runtime.CompilerServices.SpecialName]
    public ObjectTable ObjectTable()
    {
        return this.objectTable;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public StringTable StringTable()
    {
        return this.stringTable;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public NameTable NameTable()
    {
        return this.nameTable;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public StreamTable StreamTable()
    {
        return this.streamTable;
    }
}
