using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Defines a property
/// </summary>
internal class ListStylePositionProperty : CssStructValue<ListStylePosition>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ListStylePositionProperty" /> class.
    /// </summary>
    internal ListStylePositionProperty(Token term, IList<Token> list)
        : base(PropertyType.ListStylePosition, term, list)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ListStylePositionProperty" /> class
    /// </summary>
    /// <param name="value">The value to attach to this property</param>
    internal ListStylePositionProperty(ListStylePosition value)
        : base(PropertyType.ListStylePosition, value)
    {
    }

    /// <summary>
    /// Empty instance for CreateInstance47, filled by the base class.
    /// </summary>
    private ListStylePositionProperty()
    {
    }

    /// <summary>
    /// Creates a new instance of the CssProperty
    /// </summary>
    /// <returns>The new instance</returns>
    protected override CssPropertyValue<StructValue<ListStylePosition>> CreateInstance()
    {
        return new ListStylePositionProperty();
    }

    /// <summary>
    /// Default marker position is outside the content box.
    /// </summary>
    public static ListStylePositionProperty Initial()
    {
        return new ListStylePositionProperty(ListStylePosition.Outside);
    }
}
