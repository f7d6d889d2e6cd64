/*
 * Models a property whose value is a CssExpression, made either from a source token with its
 * arguments or from a ready value, with an auto-valued instance as its default.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

class ColumnCountProperty : PropertyBase<CssExpression>
{
    internal ColumnCountProperty(CssToken source, IList<CssToken> args)
        : base(PropertyType.ColumnCount, source, args) { }

    internal ColumnCountProperty(CssExpression value)
        : base(PropertyType.ColumnCount, value) { }

    private ColumnCountProperty() { }

    internal override CssExpression CreateValue(IList<CssToken> args)
    {
        var source = new CssTokenReader(Body, args);
        // The result of this auto-or-unit read is not kept; the expression wraps what GetRest
        // returns afterwards.
        source.GetAutoOrUnitValue();
        return new CssExpression(source.GetRest());
    }

    protected override PropertyBase<CssExpression> CreateEmpty()
    {
        return new ColumnCountProperty();
    }

    public static ColumnCountProperty DefaultInstance
    {
        get
        {
            // Each get builds a new instance rather than returning a shared one.
            return new ColumnCountProperty(CssExpression.Auto);
        }
    }
}
