/*
 * Ties the GridRowSizing property type to a CssValue3. Parse wraps the result that
 * PerspectiveParser builds from the owning term and the values. CreateInitial builds the starting
 * value from ComponentValue.wwy() and CssLength2.aicj().
 */
using System.Collections.Generic;
using PropertyType = LanvoDex.General.Paper.Css.Model.PropertyType;

internal class GridRowSizingProperty : PropertyBase<CssValue3>
{
    internal GridRowSizingProperty(ComponentValue term, IList<ComponentValue> value)
        : base(PropertyType.GridRowSizing, term, value)
    {
    }

    /// <summary>
    /// This constructor is private, so outside code can only create an instance by parsing or by
    /// calling CreateInitial.
    /// </summary>
    private GridRowSizingProperty(CssValue3 value)
        : base(PropertyType.GridRowSizing, value)
    {
    }

    private GridRowSizingProperty()
    { }

    internal override CssValue3 Parse(IList<ComponentValue> value)
    {
        // The whole value list goes to PerspectiveParser, and the parser's result is wrapped in a
        // new CssValue3.
        return new CssValue3(new PerspectiveParser(ite(), value).abgw());
    }

    protected override PropertyBase<CssValue3> Create()
    {
        return new GridRowSizingProperty();
    }

    internal static GridRowSizingProperty CreateInitial()
    {
        return new GridRowSizingProperty(new CssValue3(ComponentValue.wwy(), CssLength2.aicj()));
    }
}
