/// <summary>
/// A block carrying a mutable 16-bit tag and a schema version that is always 2.
/// </summary>
internal class TagHolder : BlockBase
{
    private ushort tag;
    public TagHolder(ushort tag)
    {
        this.tag = tag;
    }
    public ushort Tag
    {
        get
        {
            return this.tag;
        }
        set
        {
            this.tag = value;
        }
    }
    public int SchemaVersion
    {
        get
        {
            return 2;
        }
    }
}
