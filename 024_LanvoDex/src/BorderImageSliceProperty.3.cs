/// <summary>
/// Parses and holds border-image-slice. Any non-empty token list is handed whole to
/// BorderImageSliceValue. An empty list is rejected.
/// </summary>
internal class BorderImageSliceProperty : PropertyBase<BorderImageSliceValue>
{
    internal BorderImageSliceProperty(CssValue3 value, System.Collections.Generic.IList<CssValue3> values)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderImageSlice, value, values)
    {

    }

    internal override BorderImageSliceValue ParseValue(System.Collections.Generic.IList<CssValue3> values)
    {
        if (values.Count == 0)
        {
            // Reports the error against the property's source value, since the empty list has no
            // token to report.
            throw new CssParseException(this.GetSourceValue());
        }

        return new BorderImageSliceValue(values);
    }

    internal BorderImageSliceProperty(BorderImageSliceValue value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderImageSlice, value)
    {

    }

    private BorderImageSliceProperty()
    {

    }

    /// <summary>
    /// Uses the private parameterless constructor to make a bare instance.
    /// </summary>
    protected override PropertyBase<BorderImageSliceValue> CreateEmpty()
    {
        return new BorderImageSliceProperty();
    }

    public static BorderImageSliceProperty FromInitialValue()
    {
        return new BorderImageSliceProperty(BorderImageSliceValue.CreateInitial());
    }
}
