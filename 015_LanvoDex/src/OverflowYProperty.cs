/*
 * Holds the CSS overflow-y property as an Overflow value wrapped by CssStructValue; parsing comes
 * from that base, and this class supplies only the property type, a blank instance and a default
 * of Visible.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Drawing rendering css overflow y class
/// </summary>
internal class OverflowYProperty : CssStructValue<Overflow>
{
    #region Constructors

    internal OverflowYProperty(Token token, IList<Token> tokens) : base(PropertyType.OverflowY, token, tokens) { }

    internal OverflowYProperty(Overflow value) : base(PropertyType.OverflowY, value) { }

    private OverflowYProperty() { }

    #endregion

    #region Methods

    protected override CssPropertyValue<StructValue<Overflow>> CreateInstance()
    {
        return new OverflowYProperty();
    }

    /// <summary>
    /// Each read returns a new instance set to Overflow.Visible.
    /// </summary>
    public static OverflowYProperty CreateOverflowY
    {
        get
        {
            return new OverflowYProperty(Overflow.Visible);
        }
    }
    #endregion
}
