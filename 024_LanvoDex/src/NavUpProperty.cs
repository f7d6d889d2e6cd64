/*
 * Holds the nav-up declaration as a NavTargetValue. Header hands the tokens to ValueParser2 and
 * wraps its value token, and unlike the other properties here it calls neither Validate nor
 * SetPriority. The value constructor is private, so code outside the class gets a preset instance
 * only through CreateDefault.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Represents the nav-up property.
/// </summary>
internal class NavUpProperty : TypedProperty<NavTargetValue>
{
    internal NavUpProperty(TokenReader owner, IList<TokenReader> values) :
        base(PropertyType.NavUp, owner, values)
    {
    }
    private NavUpProperty(NavTargetValue arg)
        : base(PropertyType.NavUp, arg)
    {
    }
    private NavUpProperty()
    {
    }
    internal override NavTargetValue Header(IList<TokenReader> values)
    {
        ValueParser2 parser = new ValueParser2(Owner(), values);
        return new NavTargetValue(parser.Value());
    }
    protected override TypedProperty<NavTargetValue> CreateEmpty()
    {
        return new NavUpProperty();
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal static NavUpProperty CreateDefault()
    {
        return new NavUpProperty(NavTargetValue.CreateDefault());
    }
}
