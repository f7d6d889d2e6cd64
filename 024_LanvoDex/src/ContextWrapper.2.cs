/// <summary>
/// Wraps a Context and exposes seven of its parts through properties, each calling the matching
/// Context method on every access rather than caching the result. One Adapter is created per
/// wrapper at construction and receives the wrapper itself. NextId hands out ids from a
/// per-instance counter: the first call returns 1, the next 2, and so on.
/// </summary>
internal class ContextWrapper
{
    int counter = 0;
    Context context;
    Adapter adapter;

    public ContextWrapper(Context context)
    {
        this.context = context;
        adapter = new Adapter(this);
    }

    internal int NextId()
    {
        return counter = counter + 1;
    }

    internal LayoutEngine Primary
    {
        get
        {
            return context.mns();
        }
    }

    internal PatternDrawState Secondary
    {
        get
        {
            return context.mnu();
        }
    }

    internal Metrics Tertiary
    {
        get
        {
            return context.mnw();
        }
    }

    internal Surface Quaternary
    {
        get
        {
            return context.mnv();
        }
    }

    internal Resources Source
    {
        get
        {
            return context.mnn();
        }
    }

    internal DocumentInfoWriter Target
    {
        get
        {
            return context.mnx();
        }
    }

    internal Adapter Adapter
    {
        get
        {
            return adapter;
        }
    }

    internal StandardSecurityHandler Options
    {
        get
        {
            return context.moc();
        }
    }
}
