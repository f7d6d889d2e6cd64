/// <summary>
/// Records where a node was found: start and end line and column as longs, the node itself and a
/// source string. The internal constructor sets all of these, and only getters read them
/// afterwards, so no member besides the constructor writes them.
/// </summary>
internal class NodeLocation
{
    private long startLine;
    private long startColumn;
    private long endLine;
    private long endColumn;
    private DomNode2 node;
    private string source;

    internal NodeLocation(long startLine, long startColumn, long endLine, long endColumn, DomNode2 node, string source)
    {
        this.startLine = startLine;
        this.startColumn = startColumn;
        this.endLine = endLine;
        this.endColumn = endColumn;
        this.node = node;
        this.source = source;
    }

    public long StartLine
    {
        get { return this.startLine; }
    }

    public long StartColumn
    {
        get { return this.startColumn; }
    }

    public long EndLine
    {
        get { return this.endLine; }
    }

    public long EndColumn
    {
        get { return this.endColumn; }
    }

    public DomNode2 Node
    {
        get { return this.node; }
    }

    public string Source
    {
        get { return this.source; }
    }
}
