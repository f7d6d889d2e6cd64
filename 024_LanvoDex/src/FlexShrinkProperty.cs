using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Represents the CSS flex-shrink property.
/// </summary>
internal class FlexShrinkProperty : TypedProperty<FlexBasisValue>
{
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="d">The first token of the property.</param>
    /// <param name="values">The values of the property.</param>
    internal FlexShrinkProperty(TokenReader d, IList<TokenReader> values) : base(PropertyType.FlexShrink, d, values)
    { }

    internal FlexShrinkProperty(FlexBasisValue term) : base(PropertyType.FlexShrink, term)
    { }

    private FlexShrinkProperty() { }

    /// <summary>
    /// Parses the values.
    /// </summary>
    /// <param name="values">The values.</param>
    /// <returns></returns>
    internal override FlexBasisValue Header(IList<TokenReader> values)
    {
        ValueParser2 f = new ValueParser2(PType(), values);
        f.SkipWhiteSpaces();
        var d = new FlexBasisValue(f.Current);
        if (d.Measure.Value < 0f)
        {
            throw new CssParseException(f.Current);
        }

        return d;
    }

    /// <summary>
    /// Creates an empty instance.
    /// </summary>
    /// <returns></returns>
    protected override TypedProperty<FlexBasisValue> CreateEmpty()
    {
        return new FlexShrinkProperty();
    }

    public static FlexShrinkProperty CreateInitial
    {
        get
        {
            return new FlexShrinkProperty(FlexBasisValue.One);
        }
    }
}
