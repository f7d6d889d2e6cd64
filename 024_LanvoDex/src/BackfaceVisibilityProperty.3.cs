/*
 * Holds the backface-visibility CSS property as an enum value. One constructor parses the value
 * from a token and its list through EnumProperty, and another wraps a known BackfaceVisibility.
 * The private one serves CreateEmptyInstance, and InitialBackfaceVisibility returns a new Visible
 * instance on each read.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class BackfaceVisibilityProperty : EnumProperty<BackfaceVisibility>
{
    #region · Constructor ·

    internal BackfaceVisibilityProperty(ComponentValue2 token, IList<ComponentValue2> tokenList)
        : base(PropertyType.BackfaceVisibility, token, tokenList)
    {
    }

    private BackfaceVisibilityProperty()
    {
    }

    internal BackfaceVisibilityProperty(BackfaceVisibility backfaceVisibility)
        : base(PropertyType.BackfaceVisibility, backfaceVisibility)
    {
    }

    #endregion

    #region · Override Parser Rule ·

    /// <summary>
    /// Gives the base class a blank instance of this exact type. Because the parameterless
    /// constructor is private, only this path can create one.
    /// </summary>
    protected override CssProperty<CssValue2<BackfaceVisibility>> CreateEmptyInstance()
    {
        return new BackfaceVisibilityProperty();
    }

    #endregion

    #region · Static · Empty ·

    public static BackfaceVisibilityProperty InitialBackfaceVisibility
    {
        get { return new BackfaceVisibilityProperty(BackfaceVisibility.Visible); }
    }

    #endregion
}
