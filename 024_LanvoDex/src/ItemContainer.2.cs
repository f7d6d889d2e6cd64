/*
 * Exposes its fields as named entries. GetChildNodes returns a single ChildNode that pairs a label
 * from PdfNamedAction.b with columnInfo. GetEntries wraps the two ChildElement fields, the four
 * PageBox fields and bounds as ActionItems.
 */
using System.Collections;
using LanvoDex.Actions;

internal class ItemContainer : ElementBase
{
    private ChildElement firstChild;
    private ChildElement secondChild;
    private PageBox firstBox;
    private PageBox secondBox;
    private PageBox thirdBox;
    private PageBox fourthBox;
    private Rectangle bounds;
    private ColumnInfo columnInfo;
    public ChildNode[] GetChildNodes()
    {
        int key = 19;
        return new ChildNode[]
                   {
                       new ChildNode(
                           PdfNamedAction.b("", key),
                           columnInfo)
                   };
    }
    public ActionItem[] GetEntries()
    {
        ArrayList arrayList;
        int key = 8;
        arrayList = new ArrayList();
        // Entries follow field order, firstChild through bounds, and every label comes from the
        // same b call with key 8, so the array position of each field is fixed only by this order.
        arrayList.Add(new ActionItem(PdfNamedAction.b("", key), firstChild));
        arrayList.Add(new ActionItem(PdfNamedAction.b("", key), secondChild));
        arrayList.Add(new ActionItem(PdfNamedAction.b("", key), firstBox));
        arrayList.Add(new ActionItem(PdfNamedAction.b("", key), secondBox));
        arrayList.Add(new ActionItem(PdfNamedAction.b("", key), thirdBox));
        arrayList.Add(new ActionItem(PdfNamedAction.b("", key), fourthBox));
        arrayList.Add(new ActionItem(PdfNamedAction.b("", key), bounds));
        return (ActionItem[])arrayList.ToArray(typeof(ActionItem));
    }
    public ItemContainer()
    {
    }
}
