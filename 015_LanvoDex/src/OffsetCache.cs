/*
 * Holds one offset per source entry, giving each the running total of the spans of earlier entries
 * that the attached document's rxq().mty accepts. Attach registers the cache with three document
 * event lists; each add, remove or clear event only sets dirty, and Offsets recomputes the table
 * on its next call. Until a first event arrives, Offsets returns the zeros set by the constructor
 * without consulting the document.
 */
using System.Runtime.CompilerServices;



internal class OffsetCache : ClipPath, IItemAddedListener, IItemRemovedObserver, IClearWatcher
{
    private Document2 document;
    private object syncRoot = new object();
    private bool dirty;
    private ClipPath.OffsetArray offsets;
    private ClipPath source;

    /// <summary>
    /// The base gets the source's hsb() and zeros for the other three arguments; offsets starts as
    /// one zero per source entry.
    /// </summary>
    public OffsetCache(ClipPath A_0) : base(A_0.hsb(), 0u, 0u, 0u)
    {
        offsets = new ClipPath.OffsetArray(A_0.__n434c9b5ae514646bbd91b500().zul());
        for (int index = 0; index < A_0.__n434c9b5ae514646bbd91b500().zul(); index++)
            offsets.zum((uint)0);
        source = A_0;
    }

    internal void Attach(Document2 A_0)
    {
        document = A_0;
        A_0.__nb7a56873cd771f2c446d369b().adfw.alae(this);
        A_0.__nb7a56873cd771f2c446d369b().adfx.sag(this);
        A_0.__nb7a56873cd771f2c446d369b().adfy.alac(this);
    }

    [SpecialName]
    internal override ClipPath.OffsetArray Offsets()
    {
        Recalculate();
        return offsets;
    }

    private void Recalculate()
    {
        int key;
        if (dirty)
        {
            lock (syncRoot)
            {
                // Checked again inside the lock so that callers which both saw dirty recompute
                // only once.
                if (!dirty)
                    return;
                uint num2 = 0;
                // An entry's span is source[key+1] minus source[key]. Excluded keys take the
                // running total but add nothing: with source values 0, 10, 25, 40 and key 1
                // excluded, slots 0, 1 and 2 get 0, 10 and 10, and the total reaches 25.
                for (key = 0; key < offsets.zul(); ++key)
                {
                    if (document.rxq().mty(key))
                    {
                        offsets[key] = num2;
                        uint num3 = source.__n434c9b5ae514646bbd91b500()[key];
                        uint num4 = source.__n434c9b5ae514646bbd91b500()[key + 1] - num3;
                        num2 += num4;
                    }
                    else
                        offsets[key] = num2;
                }
                dirty = false;
            }
        }
    }

    public void __n5feceb66ffc86f38d952786c(object A_0, ItemEventArgs A_1)
    {
        dirty = true;
    }

    public void __n5feceb66ffc86f38d952786c(object A_0)
    {
        dirty = true;
    }

    public void Invalidate(object A_0, ItemEventArgs A_1)
    {
        dirty = true;
    }

    void IItemAddedListener.Report(object sender, ItemEventArgs e)
    {
        __n5feceb66ffc86f38d952786c(sender, e);
    }

    void IItemRemovedObserver.Report(object sender, ItemEventArgs e)
    {
        Invalidate(sender, e);
    }

    void IClearWatcher.Report(object sender)
    {
        __n5feceb66ffc86f38d952786c(sender);
    }
}
