/*
 * Stores the outline offset as a CssExpression made from the token arguments without checking
 * their unit or value; the value and parameterless constructors are private, so instances come
 * from tokens or from DefaultInstance.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

internal class OutlineOffsetProperty : PropertyBase<CssExpression>
{
    internal OutlineOffsetProperty(CssToken source, IList<CssToken> args)
        : base(PropertyType.OutlineOffset, source, args)
    {
    }

    OutlineOffsetProperty(CssExpression value)
        : base(PropertyType.OutlineOffset, value)
    {
    }

    OutlineOffsetProperty()
    {
    }

    internal override CssExpression CreateValue(IList<CssToken> args)
    {
        var source = new CssTokenReader(Body, args);
        // No ValueParser check runs, unlike the pause property, so any token GetRest yields is
        // accepted.
        return new CssExpression(source.GetRest());
    }

    protected override PropertyBase<CssExpression> CreateEmpty()
    {
        return new OutlineOffsetProperty();
    }

    internal static OutlineOffsetProperty DefaultInstance
    {
        get
        {
            // The default is CssExpression.Zero.
            return new OutlineOffsetProperty(CssExpression.Zero);
        }
    }
}
