/*
 * Models the background origin property as a Box keyword property, built either from parsed tokens
 * or from a Box value.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class BackgroundOriginProperty : CssProperty<LanvoDex.General.Paper.Css.Model.Box>
{
    internal BackgroundOriginProperty(CssToken value, IList<CssToken> preValue)
        :base(PropertyType.BackgroundOrigin,value,preValue)
    {
    }

    internal BackgroundOriginProperty(LanvoDex.General.Paper.Css.Model.Box pt)
        : base(PropertyType.BackgroundOrigin, pt)
    {
    }

    private BackgroundOriginProperty()
    {
    }

    /// <summary>
    /// Builds the default through the private parameterless constructor, which passes no value to
    /// the base.
    /// </summary>
    protected override CssPropertyBase2<CssKeywordValue<LanvoDex.General.Paper.Css.Model.Box>> CreateDefault()
    {
        return new BackgroundOriginProperty();
    }

    /// <summary>
    /// Factory for a property already set to the padding box.
    /// </summary>
    public static BackgroundOriginProperty CreatePaddingBox()
    {
        return new BackgroundOriginProperty(Box.PaddingBox);
    }
}
