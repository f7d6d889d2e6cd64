/*
 * Describes a table width as a numeric value plus a unit type and emits both as attribute nodes,
 * with no children. A parameterless instance has no width and the NullValue type. The two-argument
 * constructor wraps a short width in an IntegerItem and sets the type.
 */
using System.Collections;
using System.ComponentModel;

using LanvoDex.Actions;

internal class TableWidthProperty : PropertyBase
{
    private IntegerItem width;
    /// <summary>
    /// NullValue rather than Nil is the default, so an instance whose type was never assigned
    /// reports NullValue.
    /// </summary>
    private TableWidthProperty.OmltableWidthPropertyType widthType = TableWidthProperty.OmltableWidthPropertyType.NullValue;

    internal TableWidthProperty()
    {
    }

    internal TableWidthProperty(TableWidthProperty.OmltableWidthPropertyType widthType, short width)
    {
        this.width = new IntegerItem(width);
        this.widthType = widthType;
    }

    public IntegerItem Width
    {
        get
        {
            return width;
        }
        set
        {
            width = value;
        }
    }

    public TableWidthProperty.OmltableWidthPropertyType WidthType
    {
        get
        {
            return widthType;
        }
        set
        {
            widthType = value;
        }
    }

    public ChildNode[] GetAttributes()
    {
        ArrayList attributes = new ArrayList();
        attributes.Add(new ChildNode(PdfNamedAction.DecryptString("", 1), width));
        // The enum value itself is passed here, not its Description text.
        attributes.Add(new ChildNode(PdfNamedAction.DecryptString("", 1), widthType));
        return (ChildNode[])attributes.ToArray(typeof(ChildNode));
    }

    public NamedActionItem[] GetChildren()
    {
        return new NamedActionItem[0];
    }

    /// <summary>
    /// Each member carries its output text in a Description attribute; NullValue's text is the only
    /// one that contains a space.
    /// </summary>
    internal enum OmltableWidthPropertyType
    {
        [Description("nil")]
        Nil = 0,
        [Description("auto")]
        Auto = 1,
        [Description("pct")]
        Pct = 2,
        [Description("dxa")]
        Dxa = 3,
        [Description("null value")]
        NullValue = 4,
    }
}
