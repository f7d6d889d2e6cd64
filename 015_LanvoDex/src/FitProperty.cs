/*
 * Models the fit style property as an enum-valued property, built from parsed tokens or from a
 * given Fit value.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Css.Model;

internal class FitProperty : EnumProperty<Fit>
{
    internal FitProperty(TokenReader token, IList<TokenReader> tokens) : base(PropertyType.Fit, token, tokens)
    {
    }

    internal FitProperty(Fit value) : base(PropertyType.Fit, value)
    {
    }

    private FitProperty()
    {
    }

    /// <summary>
    /// Supplies the base class a blank instance made through the private parameterless constructor.
    /// </summary>
    protected override TypedStyleProperty<EnumPropertyValue<Fit>> CreateEmpty()
    {
        return new FitProperty();
    }

    [SpecialName]
    public static FitProperty ForFill()
    {
        return new FitProperty(Fit.Fill);
    }
}
