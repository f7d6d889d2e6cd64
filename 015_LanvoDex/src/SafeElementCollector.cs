internal class SafeElementCollector : GlyphPage
{
    /// <summary>
    /// Items whose elements are collected
    /// </summary>
    private ObjectCollection items;

    /// <summary>
    /// Whether the elements have already been collected
    /// </summary>
    private bool collected;

    /// <summary>
    /// Used as a lock to ensure the element list is lazy initialized in a thread-
    /// safe manner
    /// </summary>
    private object syncRoot = new object();

    public SafeElementCollector()
    {
        items = new ObjectCollection();
    }

    public ObjectCollection GetElements2()
    {
        return items;
    }

    public override StateHolder GetElements()
    {
        if (!collected)
        {
            lock (syncRoot)
            {
                if (!collected)
                {
                    var holder = new StateHolder();

                    foreach (CollectionItem item in GetElements2())
                    {
                        var matrix = item.hva();

                        foreach (EntryItem entry in item.huz().GetElements().Store)
                        {
                            var entryClone = (EntryItem)entry.Clone();
                            entryClone.Transform(matrix);
                            holder.Store.vya(entryClone);
                        }
                    }
                    Elements = holder;
                    collected = true;
                }
            }
        }

        return Elements;
    }
}
