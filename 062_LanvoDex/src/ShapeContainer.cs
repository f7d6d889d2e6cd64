internal class ShapeContainer : IAttributeSource
{
    private ShapeContainer2 content;

    private RunProperties store;

    /// <summary>
    /// Setting the content also makes the run store inherit its text frame's run properties, so the content
    /// must have a text frame.
    /// </summary>
    public virtual void Attributes(ShapeContainer2 A_0)
    {
        content = A_0;
        Store().CopyFrom(A_0.Properties.Tabs);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ShapeContainer2 Content()
    {
        return content;
    }

    ShapeContainer2 IAttributeSource.Attributes()
    {
        return Content();
    }

    /// <summary>
    /// Created lazily, so callers never see null.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public RunProperties Store()
    {
        if (store == null)
        {
            store = new RunProperties();
        }
        return store;
    }

    RunProperties IAttributeSource.Source()
    {
        return Store();
    }
}
