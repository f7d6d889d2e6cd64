partial class BoxEdges : CompositeValue
{
    internal BoxEdges(System.Collections.Generic.IList<ComponentValue> terms)
        : base(terms[0])
    {
        // Check for invalid count.
        System.Collections.Generic.IList<ComponentValue> values = new System.Collections.Generic.List<ComponentValue>();
        foreach (ComponentValue term in terms)
        {
            if (term.wpa() == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFill)
            {
                if (tck)
                {
                    throw new CssParseException(term);
                }
                tck = true;
                continue;
            }
            values.Add(term);
        }
        if (values.Count > 4)
            throw new CssParseException(values[4]);

        // Fill-up missing values.
        values = ExpandValues(values);

        // Parse values.
        Parser2<CssLength> parser = new LengthValueParser();

        tcg = parser.__n5feceb66ffc86f38d952786c(values[0]);
        tch = parser.__n5feceb66ffc86f38d952786c(values[1]);
        tci = parser.__n5feceb66ffc86f38d952786c(values[2]);
        tcj = parser.__n5feceb66ffc86f38d952786c(values[3]);
    }

    /// <summary>
    ///     Initializes a new instance with 100 percent on every side.
    /// </summary>
    internal BoxEdges()
        : base(ComponentValue.wpc())
    {
        CssLength sliceValue = new CssLength(100, LanvoDex.General.Paper.Css.Model.CssUnitType.Percent);
        tcg = tch = tci = tcj = sliceValue;
    }

    static System.Collections.Generic.IList<ComponentValue> ExpandValues(System.Collections.Generic.IList<ComponentValue> values)
    {
        switch (values.Count)
        {
            case 1:
            {
                var list = new ComponentValue[4];
                values.CopyTo(list, 0);
                list[3] = list[2] = list[1] = values[0];
                return list;
            }
            case 2:
            {
                var list = new ComponentValue[4];
                values.CopyTo(list, 0);
                list[2] = values[0];
                list[3] = values[1];
                return list;
            }
            case 3:
                return new ComponentValue[] { values[0], values[1], values[2], values[1] };
            default:
            {
                var list = new ComponentValue[4];
                values.CopyTo(list, 0);
                return list;
            }
        }
    }

    /// <summary>
    ///     Gets the textual equivalent for the value.
    /// </summary>
    protected override string ToCssString()
    {
        var text = new System.Text.StringBuilder();
        text.AppendFormat(tcs, Top(), Right(), Bottom(), Left());
        if (IsImportant()) text.Append(tcss());

        return text.ToString();
    }

    /// <summary>
    ///     Creates a new instance with default values.
    /// </summary>
    public static BoxEdges CreateDefault()
    {
        return new BoxEdges();
    }

    /// <summary>
    ///     Gets the top value.
    /// </summary>
    public CssLength Top()
    {
        return tcg;
    }

    /// <summary>
    ///     Gets the right value.
    /// </summary>
    public CssLength Right()
    {
        return tch;
    }

    /// <summary>
    ///     Gets the bottom value.
    /// </summary>
    public CssLength Bottom()
    {
        return tci;
    }

    /// <summary>
    ///     Gets the left value.
    /// </summary>
    public CssLength Left()
    {
        return tcj;
    }

    /// <summary>
    ///     Gets the bool whether fill or not.
    /// </summary>
    public bool IsImportant()
    {
        return tck;
    }

    /// <summary>
    ///     Sets the bool value whether fill or not.
    /// </summary>
    public void SetImportant(bool value)
    {
        tck = value;
    }
}
