/// <summary>
/// Passes a layout item and options to LayoutBase, builds a regex when constructed, and lets
/// callers read the owner and read or replace a ColumnBalancer target.
/// </summary>
internal class DocumentLayoutHelper : LayoutBase
{
    public DocumentLayoutHelper(LayoutItem item, LayoutOptions options) : base(item, options)
    {
        int stringKey = 16;
        udd = new System.Text.RegularExpressions.Regex(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey));
    }

    public LayoutItem GetOwner()
    {
        // The as cast yields null when eid holds no LayoutItem.
        return eid as LayoutItem;
    }

    internal ColumnBalancer GetTarget()
    {
        return ude;
    }

    internal void SetTarget(ColumnBalancer target)
    {
        ude = target;
    }
}
