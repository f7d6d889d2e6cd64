using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Parsing of 'white-space' values.
/// </summary>
internal class WhiteSpaceProperty : PropertyBase<WhiteSpace>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="WhiteSpaceProperty"/> class.
    /// </summary>
    /// <param name="current">The current token.</param>
    /// <param name="values">The values.</param>
    internal WhiteSpaceProperty(CssToken current, IList<CssToken> values)
      : base(PropertyType.WhiteSpace, current, values)
    {
    }

    internal WhiteSpaceProperty(WhiteSpace value)
      : base(PropertyType.WhiteSpace, value)
    {
    }

    private WhiteSpaceProperty()
    {
    }

    /// <summary>
    /// Gives the base class a blank instance of this exact type to fill in.
    /// </summary>
    protected override PropertyBase2<EnumValue<WhiteSpace>> CreateEmpty()
    {
        return (PropertyBase2<EnumValue<WhiteSpace>>)new WhiteSpaceProperty();
    }

    /// <summary>
    /// Gets the initial value.
    /// </summary>
    /// <returns>
    /// 'white-space' will be 'Normal' by default.
    /// </returns>
    public static WhiteSpaceProperty Initial
    {
        // A new instance is built on each read, so callers can change it without touching a shared
        // object.
        get
        {
            return new WhiteSpaceProperty(WhiteSpace.Normal);
        }
    }
}
