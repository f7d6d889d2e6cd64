/*
 * Ties a key into the render context's list definitions to a child node and a position. The
 * position is written as the only attribute, and the key and value are written as children.
 * Populate first has the keyed definition's writer at the given index write into the container,
 * then lets the child node write.
 */
using System.Collections;
using LanvoDex.Actions;

internal class FieldEntry2 : PropertyBase
{
    private IntegerItem key;
    private ChildNode2 value;
    private IntegerItem position;

    public FieldEntry2()
    {
    }

    public IntegerItem Key
    {
        get { return key; }
        set { key = value; }
    }

    public ChildNode2 Value
    {
        get { return this.value; }
        set { this.value = value; }
    }

    public IntegerItem Position
    {
        get { return position; }
        set { position = value; }
    }

    public ChildNode[] GetAttributes()
    {
        return new ChildNode[] { new ChildNode(PdfNamedAction.b("", 5), (AttributeValue)position) };
    }

    public NamedActionItem[] GetChildren()
    {
        ArrayList children = new ArrayList();
        children.Add(new NamedActionItem(PdfNamedAction.b("", 12), (PropertyBase)key));
        children.Add(new NamedActionItem(PdfNamedAction.b("", 12), (PropertyBase)value));
        return (NamedActionItem[])children.ToArray(typeof(NamedActionItem));
    }

    internal void Populate(ElementContainer2 container, RenderContext context, int index)
    {
        if (Key != null)
        {
            // Key's value selects a definition from context.ubi(), and index then selects a writer
            // from that definition's items, so both must be in range for that list.
            WordListDefinition definition = (WordListDefinition)context.ubi()[Key.GetValue()];
            if (definition != null)
            {
                FieldWriter2 writer = (FieldWriter2)definition.GetItems()[index];
                writer.wcm(container, context);
            }
        }

        // A missing value only skips the child step. The key-driven write above has already run.
        if (value == null)
        {
            return;
        }
        value.yij(container, context, index);
    }
}
