/// <summary>
/// Base of the content-stream processors: forwards the document parts to an inner set of parts
/// (as 015 DelegatingWrapper does for the object model) and leaves the operator dispatch to the processor.
/// </summary>
internal abstract class ContentProcessorBase : IDocumentParts
{
    private IDocumentParts inner;

    public abstract void DispatchOperator(string name);

    public ContentProcessorBase(IDocumentParts inner)
    {
        this.inner = inner;
    }

    public PageRoot Pages()
    {
        return inner.Pages();
    }

    public ReservedTableStub Resources()
    {
        return inner.Resources();
    }

    public FontRoot Fonts()
    {
        return inner.Fonts();
    }

    public PostScriptStack Images()
    {
        return inner.Images();
    }

    public AnnotationRoot Annotations()
    {
        return inner.Annotations();
    }

    public IPathSetter Links()
    {
        return inner.Links();
    }

    public SectionTable Outlines()
    {
        return inner.Outlines();
    }

    public void Attach(SegmentedBuffer buffer)
    {
        inner.Attach(buffer);
    }
}
