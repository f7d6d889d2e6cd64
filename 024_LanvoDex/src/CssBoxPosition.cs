internal partial class CssBoxPosition : CssBoxPositionBase {
    /// <summary>
    /// Reads at most two values from the list; the second is read only if the enumerator yields
    /// one, and any further values are ignored.
    /// </summary>
    internal CssBoxPosition(System.Collections.Generic.IList<CssValue2> values)
        : base(CssValue2.xyd()) {
        System.Collections.Generic.IEnumerator<CssValue2> enumerator = values.GetEnumerator();

        // The state is passed by reference to ApplyValue, which records whether the last value
        // fixed the horizontal or the vertical axis.
        CssBoxPosition.State state = CssBoxPosition.State.Undefined;

        // The result of this first MoveNext is not checked, so the list is expected to hold at
        // least one value.
        enumerator.MoveNext();

        ApplyValue(enumerator.Current, ref state);

        // With a single value the other axis defaults to 50%: "left" gives xym 0% and xyl 50%,
        // "top" gives xyl 0% and xym 50%, and a lone length goes to xym with xyl set to 50%.
        if (!enumerator.MoveNext())
        {

            if (state == CssBoxPosition.State.Horizontal)
            {

                xyl = new CssLength2(50, LanvoDex.General.Paper.Css.Model.CssUnitType.Percent);

                return;
            }
            else
            {

                xym = new CssLength2(50, LanvoDex.General.Paper.Css.Model.CssUnitType.Percent);

                return;
            }
        }

        // The second value is applied with the state left by the first: after "center" the state
        // is Undefined again, so a following length goes to xym; after any other value it goes to
        // xyl.
        ApplyValue(enumerator.Current, ref state);
    }

    /// <summary>
    /// Both axes start at 0%; CreateInitial returns an instance built by this constructor.
    /// </summary>
    internal CssBoxPosition()
        : base(CssValue2.xyd()) {
        xym = xyl = new CssLength2(0, LanvoDex.General.Paper.Css.Model.CssUnitType.Percent);
    }

    /// <summary>
    /// Keywords set a fixed percentage on one axis, or on both for center; any other token is
    /// parsed as a length.
    /// </summary>
    private void ApplyValue(CssValue2 value, ref CssBoxPosition.State state) {
        LanvoDex.General.Paper.Css.Parser.TokenType tokenType = value.xyb();

        switch (tokenType)
        {

            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLeft:

                xym = new CssLength2(0, LanvoDex.General.Paper.Css.Model.CssUnitType.Percent);
                state = CssBoxPosition.State.Horizontal;
                return;

            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordCenter:

                xym = new CssLength2(50, LanvoDex.General.Paper.Css.Model.CssUnitType.Percent);
                xyl = new CssLength2(50, LanvoDex.General.Paper.Css.Model.CssUnitType.Percent);
                state = CssBoxPosition.State.Undefined;
                return;

            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordRight:

                xym = new CssLength2(100, LanvoDex.General.Paper.Css.Model.CssUnitType.Percent);
                state = CssBoxPosition.State.Horizontal;
                return;

            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordTop:

                xyl = new CssLength2(0, LanvoDex.General.Paper.Css.Model.CssUnitType.Percent);
                state = CssBoxPosition.State.Vertical;
                return;

            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBottom:

                xyl = new CssLength2(100, LanvoDex.General.Paper.Css.Model.CssUnitType.Percent);
                state = CssBoxPosition.State.Vertical;
                return;

            default:

                // A non-keyword value fills xym only while no axis has been recorded yet; in any
                // other state it fills xyl.
                if (state == CssBoxPosition.State.Undefined)
                {

                    xym = CssLength2.__n4b227777d4dd1fc61c6f884f(new LengthValueParser(true).__n5feceb66ffc86f38d952786c(value));
                    state = CssBoxPosition.State.Horizontal;
                    return;
                }

                xyl = CssLength2.__n4b227777d4dd1fc61c6f884f(new LengthValueParser(true).__n5feceb66ffc86f38d952786c(value));
                state = CssBoxPosition.State.Vertical;
                return;
        }
    }

    /// <summary>
    /// xym and xyl are passed to AppendFormat as the first and second format arguments.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    protected override string ToCssString() {
        int cond = 1;

        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        builder.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", cond), xym, xyl);
        return builder.ToString();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static CssBoxPosition CreateInitial() {
        return new CssBoxPosition();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public CssLength2 HorizontalPosition() {
        return xym;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public CssLength2 VerticalPosition() {
        return xyl;
    }
}
