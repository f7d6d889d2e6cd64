internal partial class FourSideShorthand : ShorthandBase {
    /// <summary>
    /// A_0[0] is read for the base first, so an empty list fails here. Fill keywords are removed
    /// from the list and set the flag; the other tokens become side values.
    /// </summary>
    internal FourSideShorthand(System.Collections.Generic.IList<ComponentValue> A_0) : base(A_0[0]) {
        System.Collections.Generic.IList<ComponentValue> a = new System.Collections.Generic.List<ComponentValue>();
        foreach (ComponentValue item in A_0)
        {
            if (item.wtq() == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFill)
            {
                // A second fill keyword throws with that token; thb is the value HasPendingFlag
                // reports.
                if (thb)
                    throw new CssParseException(item);
                thb = true;
            }
            else
                a.Add(item);
        }
        // More than four side values fail, and the error reports the fifth one.
        if (a.Count > 4)
            throw new CssParseException(a[4]);
        // Example: 10px 20px expands to 10px 20px 10px 20px, so tgx and tgz get 10px and tgy and
        // tha get 20px.
        a = ExpandToFourSides(a);
        ValueGetter<CssLength> lengthFactory = new CssLengthFactory();
        this.tgx = lengthFactory.__n5feceb66ffc86f38d952786c(a[0]);
        this.tgy = lengthFactory.__n5feceb66ffc86f38d952786c(a[1]);
        this.tgz = lengthFactory.__n5feceb66ffc86f38d952786c(a[2]);
        this.tha = lengthFactory.__n5feceb66ffc86f38d952786c(a[3]);
    }

    internal FourSideShorthand() : base(ComponentValue.wts())
    {
        // With no tokens, every side is 100 percent.
        CssLength length = new CssLength(100f, LanvoDex.General.Paper.Css.Model.CssUnitType.Percent);
        this.tgx = this.tgy = this.tgz = this.tha = length;
    }

    private static System.Collections.Generic.IList<ComponentValue> ExpandToFourSides(System.Collections.Generic.IList<ComponentValue> A_0)
    {
        ComponentValue[] sides = new ComponentValue[4];
        // CopyTo fills the leading slots. When no side values remain, all four slots stay null.
        A_0.CopyTo(sides, 0);
        int num = A_0.Count;
        switch (num)
        {
            case 1:
                ComponentValue first = A_0[0];
                sides[3] = sides[2] = sides[1] = first;
                break;
            case 2:
                ComponentValue vertical = A_0[0];
                ComponentValue horizontal = A_0[1];
                sides[2] = sides[0] = vertical;
                sides[3] = sides[1] = horizontal;
                break;
            // With three values, the first three keep their slots and the second is copied into
            // the fourth, so 1 2 3 becomes 1 2 3 2. Four values pass through unchanged.
            case 3:
                sides[3] = A_0[1];
                break;
        }
        return sides;
    }

    [System.Runtime.CompilerServices.SpecialName]
    protected override string BuildCssText()
    {
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        // The four lengths are written in top, right, bottom, left getter order.
        stringBuilder.AppendFormat("{{ left : {0}; top : {1}; right : {2}; bottom : {3}; }}", this.GetTop(), this.GetRight(), this.GetBottom(), this.GetLeft());
        // When the flag is set, a trailing marker is added.
        if (this.HasPendingFlag())
            stringBuilder.Append(" - Percentage");
        return stringBuilder.ToString();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static FourSideShorthand Create()
    {
        return new FourSideShorthand();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public CssLength GetTop()
    {
        return this.tgx;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public CssLength GetRight()
    {
        return this.tgy;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public CssLength GetBottom()
    {
        return this.tgz;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public CssLength GetLeft()
    {
        return this.tha;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool HasPendingFlag()
    {
        return this.thb;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetPendingFlag(bool A_0)
    {
        this.thb = A_0;
    }
}
