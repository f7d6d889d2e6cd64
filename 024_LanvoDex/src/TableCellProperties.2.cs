/*
 * Holds a preferred width, a minimum width and a list of extra entries for a table cell, and turns
 * them into output nodes. The minimum width becomes the only attribute. The preferred width,
 * followed by each entry in order, becomes the child items.
 */
using System.Collections;

using LanvoDex.Actions;

internal class TableCellProperties : PropertyBase
{
    private IntegerItem preferredWidth;
    private IntegerItem minWidth;
    /// <summary>
    /// The list starts empty, so GetChildren can enumerate it without any setup.
    /// </summary>
    private ArrayList children = new ArrayList();

    public TableCellProperties()
    {
    }

    public IntegerItem PreferredWidth
    {
        get
        {
            return preferredWidth;
        }
        set
        {
            preferredWidth = value;
        }
    }

    public IntegerItem MinWidth
    {
        get
        {
            return minWidth;
        }
        set
        {
            minWidth = value;
        }
    }

    public ArrayList Children
    {
        get
        {
            return children;
        }
        set
        {
            children = value;
        }
    }

    public ChildNode[] GetAttributes()
    {
        ArrayList attributes = new ArrayList();
        // The preferred width is not an attribute; it goes out first among the children instead.
        attributes.Add(new ChildNode(PdfNamedAction.DecryptString("", 14), minWidth));
        return (ChildNode[])attributes.ToArray(typeof(ChildNode));
    }

    public NamedActionItem[] GetChildren()
    {
        ArrayList items = new ArrayList();
        items.Add(new NamedActionItem(PdfNamedAction.DecryptString("", 15), preferredWidth));

        // The foreach casts every entry to ChildNode2, so the list must hold only ChildNode2
        // objects. With two entries, three items are returned, the preferred width first.
        foreach (ChildNode2 child in children)
        {
            items.Add(new NamedActionItem(PdfNamedAction.DecryptString("", 15), child));
        }

        return (NamedActionItem[])items.ToArray(typeof(NamedActionItem));
    }
}
