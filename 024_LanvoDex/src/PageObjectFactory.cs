/// <summary>
/// Supplies PageObject instances to the DmlOutput base, each starting with a new TransformMatrix
/// target. It also stores a PageCacheItem template that CreateObject never reads.
/// </summary>
internal class PageObjectFactory : DmlOutput
{
    private PageCacheItem template;

    public PageObjectFactory()
    {
    }

    public PageCacheItem GetTemplate()
    {
        return template;
    }

    public void SetTemplate(PageCacheItem value)
    {
        template = value;
    }

    protected override AnnotationStyle CreateObject()
    {
        PageObject pageObject = new PageObject();
        pageObject.SetTarget(new TransformMatrix());
        return pageObject;
    }
}
