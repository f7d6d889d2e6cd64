#pragma warning disable 1591
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class NavDownProperty : TypedProperty<NavTargetValue>
{
    internal NavDownProperty(TokenReader page, IList<TokenReader> values)
        : base(PropertyType.NavDown, page, values)
    {
    }

    private NavDownProperty(NavTargetValue declaration)
        : base(PropertyType.NavDown, declaration)
    {
    }

    private NavDownProperty()
    {
    }

    internal override NavTargetValue Header(IList<TokenReader> values)
    {
        // Reads one value token and wraps it in NavTargetValue. No single-value check is made and
        // no important flag is read.
        var parser = new ValueParser2(GetNameToken(), values);
        return new NavTargetValue(parser.ReadValue());
    }

    protected override TypedProperty<NavTargetValue> CreateEmpty()
    {
        return new NavDownProperty();
    }

    internal static NavDownProperty CreateInitial()
    {
        return new NavDownProperty(NavTargetValue.Auto());
    }
}
