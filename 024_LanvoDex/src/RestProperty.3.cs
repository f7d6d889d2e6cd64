/// <summary>
/// Expands the Rest property into a CssFirstItem and a CssSecondItem. ExpandRestValues appends both
/// to the given list and returns that list: one value is copied into both items, and two values go
/// to the first and second item in order. An empty list raises CssParseException with ixk(), and a
/// third value raises it for that value. CreateDefaultValues builds a new list from
/// CssFirstItem.ixy() and CssSecondItem.akay(), and CreateBlankRest returns an empty instance.
/// </summary>
internal class RestProperty : MultiValueCssProperty {
    internal RestProperty(CssValue2 value, System.Collections.Generic.IList<CssValue2> values)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.Rest, value, values) {
    }

    private RestProperty()
        : base() {
    }

    protected override CssPropertyList ExpandRestValues(System.Collections.Generic.IList<CssValue2> values, CssPropertyList properties) {
        if (values.Count == 0)
        {

            throw new CssParseException(ixk());
        }

        if (values.Count == 1)
        {

            properties.Add(new CssFirstItem(ixk(), new CssValue2[]{values[0]}));
            properties.Add(new CssSecondItem(ixk(), new CssValue2[]{values[0]}));
        }
        else
        {
            if (values.Count == 2)
            {

                properties.Add(new CssFirstItem(ixk(), new CssValue2[]{values[0]}));
                properties.Add(new CssSecondItem(ixk(), new CssValue2[]{values[1]}));
            }
            else
            {

                throw new CssParseException(values[2]);
            }
        }

        return properties;
    }

    protected override CssPropertyList CreateDefaultValues() {
        CssPropertyList properties = new CssPropertyList();
        properties.Add(CssFirstItem.ixy());
        properties.Add(CssSecondItem.akay());

        return properties;
    }

    protected override CssProperty<CssProperty2> CreateBlankRest() {
        return new RestProperty();
    }
}
