/// <summary>
///     Wraps another source together with its position.
/// </summary>
internal class IndexedSource : ITextSource2
{
    /// <summary>
    /// Stored as given, with no range check.
    /// </summary>
    private int index;
    private ITextSource2 inner;

    /// <summary>
    /// Takes its name from inner, so inner must not be null; the source text also comes from inner.
    /// </summary>
    public IndexedSource(ITextSource2 inner, int index)
        : base(inner.GetName())
    {
        this.inner = inner;
        this.index = index;
    }

    public ITextSource2 GetInner()
    {
        return inner;
    }

    public int GetIndex()
    {
        return index;
    }

    public override string GetSourceText()
    {
        return inner.GetSourceText();
    }

    /// <summary>
    /// Reports Indexed whatever type inner reports.
    /// </summary>
    public override ITextSource2.SourceType GetSourceType()
    {
        return ITextSource2.SourceType.Indexed;
    }
}
