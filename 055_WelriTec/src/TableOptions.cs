/// <summary>
/// Holds a table's caption, alignment, indent, layout metrics and style list as plain fields behind
/// get/set properties, and none of the setters checks its value. The constructor creates the layout
/// and style objects so both start non-null. It leaves caption null and alignment at its default,
/// and sets indent to int.MinValue rather than 0.
/// </summary>
internal class TableOptions : ElementNode
{
    // Fields
    private ShapeMetrics layout;
    private global::TableAlignment alignment;
    private NamedItemList style;
    private int indent;
    private string caption;

    // Methods

    internal TableOptions()
    {
        this.layout = new ShapeMetrics();
        this.style = new NamedItemList();
        this.indent = int.MinValue;
    }

    internal string Caption
    {
        get
        {
            return this.caption;
        }
        set
        {
            this.caption = value;
        }
    }

    internal global::TableAlignment Alignment
    {
        get
        {
            return this.alignment;
        }
        set
        {
            this.alignment = value;
        }
    }

    internal int Indent
    {
        get
        {
            return this.indent;
        }
        set
        {
            this.indent = value;
        }
    }

    internal ShapeMetrics Layout
    {
        get
        {
            return this.layout;
        }
        set
        {
            // The setter stores whatever is given, including null, so Layout, like Style, can
            // become null after construction.
            this.layout = value;
        }
    }

    internal NamedItemList Style
    {
        get
        {
            return this.style;
        }
        set
        {
            this.style = value;
        }
    }
}
