/// <summary>
/// Holds a fixed set of IResourceHost wrappers and a span, both built once in the constructor from
/// an ItemSourceFactory and returned unchanged afterwards.
/// </summary>
internal class ObjectCollection : ItemCollectionBase
{
    private readonly IResourceHost[] _hosts;
    private readonly spr444 _span;

    public ObjectCollection(ItemSourceFactory factory, IHostProvider2 provider)
    {
        _span = new spr444(factory.way());
        _hosts = CreateHosts(factory, provider);
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public IResourceHost[] Items()
    {
        // Returns the same array instance on every call.
        return _hosts;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public LayoutSpan2 Span()
    {
        return _span;
    }

    /// <summary>
    /// Wraps each item from factory.waz(), in order, with the shared provider; an empty source
    /// gives an empty array.
    /// </summary>
    private static IResourceHost[] CreateHosts(ItemSourceFactory factory, IHostProvider2 provider)
    {
        global::System.Collections.ArrayList arrayList = new global::System.Collections.ArrayList();
        foreach (SourceItem item in factory.waz())
        {
            arrayList.Add(new ItemWrapper(item, provider));
        }
        return (IResourceHost[])arrayList.ToArray(typeof(IResourceHost));
    }
}
