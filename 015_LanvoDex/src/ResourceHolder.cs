/// <summary>
/// Holds an acceptor and a warning reporter that both start as shared defaults. Each getter puts
/// its default back when the field was set to null. The two setters are SetStyle overloads told
/// apart by argument type.
/// </summary>
internal class ResourceHolder : IVisitable, IRenderable
{
    public IAcceptor GetAcceptor()
    {
        if (acceptor == null)
        {
            acceptor = SharedDefaults.afum;
        }

        return acceptor;
    }

    public IWarningReporter GetDocumentLayout()
    {
        if (warningReporter == null)
        {
            warningReporter = DefaultOptions.ylx;
        }

        return warningReporter;
    }

    public void SetStyle(IWarningReporter reporter)
    {
        {
            warningReporter = reporter;
            return;
        }
    }

    public void SetStyle(IAcceptor value)
    {
        {
            acceptor = value;
            return;
        }
    }

    private IAcceptor acceptor = SharedDefaults.afum;
    private IWarningReporter warningReporter = DefaultOptions.ylx;
}
