/// <summary>
/// Keeps the ActionContext given at construction and a current XmlStreamReader that subclasses set
/// through SetReader. CloseReader and DisposeReader each report a skipped element to the context
/// and then skip the reader past its current element, so SetReader must be called before either.
/// </summary>
internal class ActionHandlerBase
{
    private readonly ActionContext context;
    protected XmlStreamReader Reader;

    internal XmlStreamReader CurrentReader()
    {
        return this.Reader;
    }

    public ActionHandlerBase(ActionContext context)
    {
        this.context = context;
    }

    public ActionContext Context()
    {
        return this.context;
    }

    protected void SetReader(XmlStreamReader reader)
    {
        this.Reader = reader;
    }

    protected void CloseReader()
    {
        this.CloseContext();
        this.Reader.SkipCurrent();
    }

    protected void DisposeReader()
    {
        this.DisposeContext();
        this.Reader.SkipCurrent();
    }

    protected void CloseContext()
    {
        this.Context().ReportSkippedElement();
    }

    protected void DisposeContext()
    {
        this.Context().ReportSkippedElement();
    }
}
