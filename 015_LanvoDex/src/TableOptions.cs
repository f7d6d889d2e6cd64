/// <summary>
/// Holds three settings behind getters and setters: a DoublePair policy starting at
/// DoublePair.Minimum, and an AffineMatrix reporter and a DocumentHolder2 cache, each freshly
/// created by the constructor. Setters replace values without checks, so a null stored through them
/// is returned as is.
/// </summary>
internal class TableOptions
{
    private DoublePair policy;
    private AffineMatrix reporter;
    private DocumentHolder2 cache;

    public TableOptions()
    {
        this.SetReporter(new AffineMatrix());
        this.policy = DoublePair.Minimum;
        this.SetCache(new DocumentHolder2());
    }

    public DoublePair GetPolicy()
    {
        return this.policy;
    }

    public void SetPolicy(DoublePair value)
    {
        this.policy = value;
    }

    public AffineMatrix GetReporter()
    {
        return this.reporter;
    }

    public void SetReporter(AffineMatrix value)
    {
        this.reporter = value;
    }

    internal DocumentHolder2 GetCache()
    {
        return this.cache;
    }

    internal void SetCache(DocumentHolder2 value)
    {
        this.cache = value;
    }
}
