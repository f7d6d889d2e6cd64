/// <summary>
/// Parses the FlexBasis property: each argument-taking constructor passes that property type to the
/// base list, Default wraps a CssValue2 from CssValue2.iox, and Evaluate runs an
/// ExpressionEvaluator over component values to build a new CssValue2.
/// </summary>
internal class FlexBasisResolver : ParserList<CssValue2>
{
    internal FlexBasisResolver(ComponentValue A_0, System.Collections.Generic.IList<ComponentValue> A_1) : base(LanvoDex.General.Paper.Css.Model.PropertyType.FlexBasis, A_0, A_1)
    {
    }

    internal FlexBasisResolver(CssValue2 A_0) : base(LanvoDex.General.Paper.Css.Model.PropertyType.FlexBasis, A_0)
    {
    }

    private FlexBasisResolver()
    {
    }

    public static new FlexBasisResolver Default()
    {
        return new FlexBasisResolver(CssValue2.iox());
    }

    internal override CssValue2 Evaluate(System.Collections.Generic.IList<ComponentValue> A_0)
    {
        ExpressionEvaluator builder = new ExpressionEvaluator(this.imy(), A_0);
        builder.aapu();
        return new CssValue2(builder.aaps());
    }

    protected override ParserList<CssValue2> Clone()
    {
        // The copy comes from the parameterless constructor, so no property type or value is
        // handed to the base here.
        return new FlexBasisResolver();
    }
}
