/*
 * Holds a label string and a toggle property, emits both as attribute nodes keyed through
 * PdfNamedAction.DecryptString, and reports no child items.
 */
using System.Collections;

using LanvoDex.Actions;

internal class NamedValueProperty : PropertyBase
{
    private string label;
    private ToggleProperty toggle;

    public NamedValueProperty()
    {
    }

    public string Label
    {
        get
        {
            return label;
        }
        set
        {
            label = value;
        }
    }

    public ToggleProperty Value
    {
        get
        {
            return toggle;
        }
        set
        {
            toggle = value;
        }
    }

    public ChildNode[] GetAttributes()
    {
        ArrayList attributes = new ArrayList();
        // The label goes before the toggle; both stay null unless their setters run, because the
        // constructor sets neither.
        attributes.Add(new ChildNode(PdfNamedAction.DecryptString("", 17), label));
        attributes.Add(new ChildNode(PdfNamedAction.DecryptString("", 17), toggle));
        return (ChildNode[])attributes.ToArray(typeof(ChildNode));
    }

    public NamedActionItem[] GetChildren()
    {
        // The result is always a new empty array.
        return new NamedActionItem[0];
    }
}
