/*
 * Defines the background-image property, whose value is a CueValue, built either from a token and
 * a token list or from a ready value. CreateEmpty gives the base class a blank instance through
 * the private constructor.
 */
using System.Collections.Generic;

internal class BackgroundImageProperty : PropertyBase<CueValue>
{
    private BackgroundImageProperty()
    {
    }

    internal BackgroundImageProperty(CssToken from, IList<CssToken> to)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundImage, from, to)
    {
    }

    internal BackgroundImageProperty(CueValue defaultValue)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundImage, defaultValue)
    {
    }

    protected override PropertyBase<CueValue> CreateEmpty()
    {
        return new BackgroundImageProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static BackgroundImageProperty CreateDefault()
    {
        return new BackgroundImageProperty(CueValue.CreateDefault());
    }
}
