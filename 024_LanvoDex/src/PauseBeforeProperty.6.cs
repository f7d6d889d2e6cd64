/*
 * Defines pause-before, parsing its current term into a CssLength with a strict CssUnitValueParser
 * and keeping both the term and the length in a CssPerspective.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class PauseBeforeProperty : CssProperty<CssPerspective>
{
    #region Ctor

    internal PauseBeforeProperty(CssTerm token, IList<CssTerm> tokens)
        : base(PropertyType.PauseBefore, token, tokens)
    {
    }

    PauseBeforeProperty()
    {
    }

    internal PauseBeforeProperty(CssPerspective value)
        : base(PropertyType.PauseBefore, value)
    {
    }

    #endregion

    #region Overrides

    internal override CssPerspective Create(IList<CssTerm> tokens)
    {
        var state = new CssValueCursor(Kind, tokens);
        CssLength unit;

        // Strict mode means a term whose type maps to no unit, such as a bare 2 or 45deg, still
        // succeeds as a unitless Number; only a term whose text fails the number match throws.
        if (!new CssUnitValueParser(true).TryParse(state.Current, out unit))
        {
            throw new CssParseException(state.Current);
        }

        return new CssPerspective(state.Current, unit);
    }

    protected override CssProperty<CssPerspective> CreateEmpty()
    {
        return new PauseBeforeProperty();
    }

    #endregion

    #region Properties

    public static PauseBeforeProperty DefaultValue
    {
        get
        {
            return new PauseBeforeProperty(new CssPerspective(CssTerm.Empty, new CssLength(0.0f, CssUnitType.Number)));
        }
    }

    #endregion
}
