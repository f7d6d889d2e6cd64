/// <summary>
/// Returns the Count of ᜁ() on the FontDescriptor from ItemHost.ᜅ(), or zero when no host exists.
/// </summary>
internal class ItemCounter : CountingBase, FontHandler
{
    internal ItemCounter(UnsupportedFont A_0)
        : base(A_0)
    {
    }

    public override long GetItemCount()
    {
        object host = ItemHost.ᜅ();
        if (host != null)
        {
            return ((FontDescriptor)host).ᜁ().Count;
        }
        return 0L;
    }
}
