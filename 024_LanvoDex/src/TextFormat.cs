/// <summary>
/// Holds layout values for a piece of text, namely width, height, spacing, indent, margin and
/// padding, plus an alignment, an active flag and a list of child items. The copy constructor
/// copies the numeric values and the flag and records its source in baseFormat. The padding setter
/// clamps negative values to zero, while the other setters store values unchanged. ToString joins
/// the text of the children, and Accept passes this instance to a visitor.
/// </summary>
internal class TextFormat : CellElement
{
    private float width;
    private float height;
    private float spacing;
    private float indent;
    private float margin;
    private float padding;
    /// <summary>
    /// Set only by the copy constructor to the format it copied from; a format built with the
    /// default constructor leaves it null.
    /// </summary>
    internal TextFormat baseFormat;
    /// <summary>
    /// Starts as true, so a new format is active until the flag is changed.
    /// </summary>
    internal bool active = true;
    private LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum alignment;
    /// <summary>
    /// Each instance gets its own list; the copy constructor does not copy the source's children,
    /// so a copy starts with none.
    /// </summary>
    private System.Collections.ArrayList childItems = new System.Collections.ArrayList();

    public TextFormat()
    {
    }

    /// <summary>
    /// Alignment is not copied, so a copy starts with the enum's default value whatever the source
    /// holds. Padding is copied directly from the field, so it keeps the source's value without
    /// passing through the clamping setter.
    /// </summary>
    public TextFormat(TextFormat source)
    {
        width = source.width;
        height = source.height;
        spacing = source.spacing;
        indent = source.indent;
        margin = source.Margin();
        padding = source.padding;
        active = source.active;
        baseFormat = source;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public float Width()
    {
        return width;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Width(float value)
    {
        width = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public float Height()
    {
        return height;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Height(float value)
    {
        height = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public float Spacing()
    {
        return spacing;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Spacing(float value)
    {
        spacing = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public float Indent()
    {
        return indent;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Indent(float value)
    {
        indent = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public float Margin()
    {
        return margin;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Margin(float value)
    {
        margin = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public float Padding()
    {
        return padding;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Padding(float value)
    {
        // Negative input such as -2 stores 0, so padding is never below zero through this setter.
        if (value < 0f)
        {
            padding = 0f;
        }
        else
        {
            padding = value;
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum Alignment()
    {
        return alignment;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Alignment(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum value)
    {
        alignment = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public System.Collections.ArrayList ChildItems()
    {
        // Returns the live list rather than a copy, so callers that add to it change this format's
        // children and ToString output.
        return childItems;
    }

    public void Accept(IVisitorAcceptor visitor)
    {
        visitor.__n5feceb66ffc86f38d952786c(this);
    }

    public override string ToString()
    {
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        // With no children the result is an empty string; a null entry in the list makes the
        // ToString call on that entry throw.
        foreach (object item in ChildItems())
        {
            stringBuilder.Append(item.ToString());
        }
        return stringBuilder.ToString();
    }
}
