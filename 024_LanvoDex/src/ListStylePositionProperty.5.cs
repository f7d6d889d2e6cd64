using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Summary description for ListStylePositionProperty
/// </summary>
internal class ListStylePositionProperty : EnumProperty<ListStylePosition>
{
    /// <summary>
    /// Initializes a new instance of the ListStylePositionProperty class
    /// </summary>
    internal ListStylePositionProperty(CssTerm token, IList<CssTerm> values)
        : base(PropertyType.ListStylePosition, token, values)
    { }
    internal ListStylePositionProperty(ListStylePosition generatedValue) :
        base(PropertyType.ListStylePosition, generatedValue)
    { }
    private ListStylePositionProperty() : base() { }

    protected override CssProperty<CssValue2<ListStylePosition>> CreateInstance()
    {
        return new ListStylePositionProperty();
    }

    /// <summary>
    /// Creates an instance of ListStylePositionProperty
    /// </summary>
    /// <remarks>This is a default initializer</remarks>
    public static ListStylePositionProperty Default()
    {
        return new ListStylePositionProperty(ListStylePosition.Outside);
    }
}
