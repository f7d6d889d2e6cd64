/// <summary>
/// Immutable holder that pairs a level number with a label and a source string, all set once by the
/// constructor and read back through accessor methods.
/// </summary>
internal class ActionLevelInfo
{
    private readonly string source;
    private readonly int level;
    private readonly string label;
    public ActionLevelInfo(int level, string label, string source)
    {
        this.level = level;
        this.label = label;
        this.source = source;
    }
    public int Level()
    {
        return level;
    }
    public string Label()
    {
        return label;
    }
    public string Source()
    {
        return source;
    }
}
