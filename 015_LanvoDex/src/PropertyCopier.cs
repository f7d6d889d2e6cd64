/// <summary>
/// Records a StyleOptions' entries: the constructor adds each source entry to itself through ᜀ with
/// its ᜅ() and ᜄ(). Apply later looks each ᜅ() up in the source with ᜀ and ᜂ. Where the two ᜄ()
/// values differ by !=, it passes the stored one to the item's ᜀ.
/// </summary>
internal sealed class PropertyCopier : StyleOptions
{
    private readonly StyleOptions source;

    /// <summary>
    /// Initializes a new instance of the <see cref="PropertyCopier"/> class.
    /// </summary>
    /// <param name="source">The source.</param>
    public PropertyCopier(StyleOptions source)
    {
        this.source = source;

        foreach (var current in source)
        {
            ᜀ(current.ᜅ(), current.ᜄ());
        }
    }

    public void Apply()
    {
        foreach (var current in this)
        {
            if (source.ᜀ(current.ᜅ()))
            {
                var item = source.ᜂ(current.ᜅ());

                if (item.ᜄ() != current.ᜄ())
                {
                    item.ᜀ(current.ᜄ());
                }
            }
        }
    }
}
