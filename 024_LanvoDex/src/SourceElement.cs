/// <summary>
/// Holds a SourceData, created in the constructor, and on each CreateElement call wraps its current
/// data in a new ElementFilter; setting Source to null makes CreateElement throw
/// NullReferenceException.
/// </summary>
class SourceElement : ResourceBase
{
    public SourceData Source
    {
        get { return source; }
        set { source = value; }
    }

    public override FilterBase CreateElement()
    {
        return new ElementFilter(source.GetData());
    }

    public SourceElement()
    {
        source = new SourceData();
    }

    SourceData source;
}
