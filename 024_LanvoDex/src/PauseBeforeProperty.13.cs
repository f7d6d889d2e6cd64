/*
 * Reads a pause-before value as a length or plain number and stores it as a CssExpression together
 * with the parsed CssLength; the default is a unitless zero with an empty token.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

internal class PauseBeforeProperty : PropertyBase<CssExpression>
{
    internal PauseBeforeProperty(CssToken source, IList<CssToken> args)
        : base(PropertyType.PauseBefore, source, args)
    {
    }

    private PauseBeforeProperty()
    {
    }

    internal PauseBeforeProperty(CssExpression value)
        : base(PropertyType.PauseBefore, value)
    {
    }

    internal override CssExpression CreateValue(IList<CssToken> args)
    {
        var source = new CssTokenReader(Body, args);
        CssLength unit;
        // With acceptZero, ValueParser returns a unitless number when no unit case sets a value,
        // so "2" yields CssLength(2, Number); if parsing still fails, the token from GetRest is
        // reported.
        if (!new ValueParser(acceptZero: true).TryParse(source.GetRest(), out unit))
            throw new CssParseException(source.GetRest());
        // The expression keeps the raw token alongside the parsed length.
        return new CssExpression(source.GetRest(), unit);
    }

    protected override PropertyBase<CssExpression> CreateEmpty()
    {
        return new PauseBeforeProperty();
    }

    public static PauseBeforeProperty DefaultInstance
    {
        get
        {
            return new PauseBeforeProperty(new CssExpression(CssToken.Empty, new CssLength(0f, CssUnitType.Number)));
        }
    }
}
