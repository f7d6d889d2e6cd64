/*
 * Holds the nav-up value as a TargetSelector parsed from the declaration's tokens, with an auto
 * selector as its initial value.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

internal class NavUpProperty : PropertyBase2<TargetSelector>
{
    internal NavUpProperty(CssToken owner, IList<CssToken> values)
        : base(PropertyType.NavUp, owner, values)
    {
    }

    private NavUpProperty(TargetSelector value)
        : base(PropertyType.NavUp, value)
    {
    }

    private NavUpProperty()
        : base()
    {
    }

    /// <summary>
    /// Hands all tokens to a ValueReader, takes one parameter from it, and wraps that in a new
    /// TargetSelector.
    /// </summary>
    internal override TargetSelector BuildValue(IList<CssToken> values)
    {
        ValueReader parser = new ValueReader(GetInformation(), values);
        return new TargetSelector(parser.ProcessParameter());
    }

    protected override PropertyBase2<TargetSelector> CreateEmpty()
    {
        return new NavUpProperty();
    }

    internal static NavUpProperty CreateInitial()
    {
        return new NavUpProperty(TargetSelector.CreateAuto());
    }
}
