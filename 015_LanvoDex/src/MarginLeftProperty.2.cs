using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Implements the margin-left property.
/// </summary>
internal class MarginLeftProperty : PropertyBase<BoxEdgeValue>
{
    #region ctor

    /// <summary>
    /// Builds the property from parsed tokens. The owner is the token the property belongs to.
    /// </summary>
    internal MarginLeftProperty(CssToken owner, IList<CssToken> input)
        : base(PropertyType.MarginLeft, owner, input)
    { }

    /// <summary>
    /// Creates a margin-left with the given value.
    /// </summary>
    /// <param name="value">The margin.</param>
    internal MarginLeftProperty(BoxEdgeValue value)
        : base(PropertyType.MarginLeft, value)
    { }

    /// <summary>
    /// Creates an empty margin-left.
    /// </summary>
    private MarginLeftProperty()
    { }

    #endregion

    #region Methods

    protected override PropertyBase<BoxEdgeValue> CreateInstance()
    {
        return new MarginLeftProperty();
    }

    /// <summary>
    /// Gets a definition with 0 margin.
    /// </summary>
    public static MarginLeftProperty CreateInitial()
    {
        // The default margin is zero.
        return new MarginLeftProperty(BoxEdgeValue.CreateZero());
    }

    #endregion
}
