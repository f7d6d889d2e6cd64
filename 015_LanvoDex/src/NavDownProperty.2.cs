using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Implements the nav-down property.
/// </summary>
internal class NavDownProperty : PropertyBase<NavDirection>
{
    #region ctor

    /// <summary>
    /// Creates a new instance based on the given input.
    /// </summary>
    /// <param name="owner">The token the property belongs to.</param>
    /// <param name="input">The tokens for the values.</param>
    internal NavDownProperty(CssToken owner, IList<CssToken> input)
        : base(PropertyType.NavDown, owner, input)
    { }

    /// <summary>
    /// Creates a nav-down property with the given value.
    /// </summary>
    /// <param name="value">The navigation target.</param>
    private NavDownProperty(NavDirection value)
        : base(PropertyType.NavDown, value)
    { }

    /// <summary>
    /// Creates a new empty nav-down property.
    /// </summary>
    private NavDownProperty()
    { }

    #endregion

    #region Methods

    /// <summary>
    /// Only the first token is used as the navigation target, and any further tokens are ignored.
    /// </summary>
    internal override NavDirection CreateValue(IList<CssToken> input)
    {
        var reader = new ValueReader(GetOwner(), input);
        return new NavDirection(reader.FirstValue());
    }

    protected override PropertyBase<NavDirection> CreateInstance()
    {
        return new NavDownProperty();
    }

    /// <summary>
    /// Returns the property with its default value.
    /// </summary>
    internal static NavDownProperty CreateInitial()
    {
        // The default is the auto target, not an empty direction.
        return new NavDownProperty(NavDirection.CreateAuto());
    }

    #endregion
}
