/// <summary>
/// Base for chart parts that keeps a ParserContext and a protected writer. Opening and closing a
/// part each refresh the context, and the flushing variants then flush the writer, so SetWriter
/// must be called before them.
/// </summary>
internal class ChartPartBase
{
    private readonly ParserContext _context;
    protected ActionContext3 writer;

    public ChartPartBase(ParserContext context)
    {
        _context = context;
    }

    public ParserContext Context
    {
        get { return _context; }
    }

    protected void SetWriter(ActionContext3 value)
    {
        writer = value;
    }

    protected void OpenPartAndFlush()
    {
        OpenPart();
        writer.Flush();
    }

    protected void ClosePartAndFlush()
    {
        ClosePart();
        writer.Flush();
    }

    protected void OpenPart()
    {
        Context.Refresh();
    }

    protected void ClosePart()
    {
        Context.Refresh();
    }
}
