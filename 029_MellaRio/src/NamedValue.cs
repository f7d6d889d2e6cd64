internal partial class NamedValue
{
    internal string Name;
    private long offset;

    internal bool IsCopied;

    public long Offset()
    {
        return this.offset;
    }

    /// <summary>
    /// Setting a new offset clears IsCopied, so the flag marks only values that still hold the
    /// offset taken from another instance.
    /// </summary>
    public void Offset(long value)
    {
        this.offset = value;
        this.IsCopied = false;
    }

    internal NamedValue(string name, long value)
    {
        this.Name = name;
        this.offset = value;
    }

    internal NamedValue(NamedValue source)
    {
        this.Name = source.Name;

        this.offset = source.offset;

        // Only this constructor sets the flag; the name-and-value constructor leaves it false.
        this.IsCopied = true;
    }
}
