/*
 * Collects ActionEntry items and NamedAction styles in two lists and returns them as typed arrays.
 * It also holds one NamedAction built from the given name and linked to this writer.
 */
using LanvoDex.Graphics.Fonts.Woff;
using System.Collections;

internal class ElementWriter : ActionBase4
{
    private NamedAction action;
    private ArrayList elements = new ArrayList();
    private ArrayList styles = new ArrayList();
    internal ElementWriter(string name, string value)
    {
        this.action = new NamedAction(name, value);
        this.action.SetOwner(this);
    }

    /// <summary>
    /// Here the writer goes straight into the NamedAction constructor instead of being set through
    /// SetOwner.
    /// </summary>
    internal ElementWriter(string name)
    {
        this.action = new NamedAction(name, this);
    }

    internal void AddElement(ActionEntry entry)
    {
        this.elements.Add(entry);
    }

    internal void AddStyle(NamedAction style)
    {
        this.styles.Add(style);
    }

    /// <summary>
    /// The typed copy needs every stored entry to be a ChildNode; otherwise ToArray throws
    /// InvalidCastException.
    /// </summary>
    public ChildNode[] GetAttributes()
    {
        return (ChildNode[]) this.elements.ToArray(typeof(ChildNode));
    }

    public FormField[] GetChildren()
    {
        return (FormField[]) this.styles.ToArray(typeof(FormField));
    }

    public static NamedAction ExtractStyle(ElementWriter writer)
    {
        return writer.action;
    }
}
