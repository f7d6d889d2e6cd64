/// <summary>
/// Name, level, offset and flags of a list level
/// </summary>
internal class ListLevelInfo
{
    private string name = string.Empty;
    /// <summary>
    /// The value -1 in level, offset and flags means the value was never set; the parameterless
    /// constructor leaves all three at -1 and the name empty.
    /// </summary>
    private int level = -1;
    private int offset = -1;
    private int flags = -1;

    public ListLevelInfo()
    {
    }

    public ListLevelInfo(string name, int level, int offset, int flags)
    {
        this.name = name;
        this.level = level;
        this.offset = offset;
        this.flags = flags;
    }

    public string GetName()
    {
        return name;
    }

    public int GetLevel()
    {
        return level;
    }

    public int GetOffset()
    {
        return offset;
    }

    public int GetFlags()
    {
        return flags;
    }

    /// <summary>
    /// Replaces all four values together with the arguments as given, without checks, so a null
    /// name or a -1 is stored as it is.
    /// </summary>
    public void Update(string name, int level, int offset, int flags)
    {
        this.name = name;
        this.level = level;
        this.offset = offset;
        this.flags = flags;
    }
}
