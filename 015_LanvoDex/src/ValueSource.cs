/// <summary>
/// Base class for a named source that holds a text value.
/// </summary>
internal abstract class ValueSource
{
    private readonly string text;

    public abstract string GetName();

    public abstract ValueSource.SourceType GetSourceType();

    protected ValueSource(string text)
    {
        this.text = text;
    }

    public string GetText()
    {
        return text;
    }

    public static ValueSource CreateEmpty()
    {
        return new LiteralValue(string.Empty);
    }

    public override string ToString()
    {
        return text;
    }

    internal enum SourceType
    {
        Custom = 0,
        Indexed = 1,
        Import = 2,
        User = 3,
        Attributes = 4
    }
}
