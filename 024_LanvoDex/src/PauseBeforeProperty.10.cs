/*
 * Defines the pause-before property. CreateValue takes the parser's abgw token, converts it to a
 * length with a LengthParser in font-relative mode, and stores token and length together. Initial
 * is a unitless zero.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class PauseBeforeProperty : PropertyBase<CssValue3>
{
    internal PauseBeforeProperty(ComponentValue term, IList<ComponentValue> importants)
        : base(PropertyType.PauseBefore, term, importants)
    { }
    private PauseBeforeProperty()
        : base()
    { }
    internal PauseBeforeProperty(CssValue3 value)
        : base(PropertyType.PauseBefore, value)
    { }

    internal override CssValue3 CreateValue(IList<ComponentValue> values)
    {
        PerspectiveParser c = new PerspectiveParser(ite(), values);
        CssLength length;
        // The parser is built with allFontRelative set to true. If TryGet fails, the abgw token is
        // named in the CssParseException.
        if (!(new LengthParser(true)).TryGet(c.abgw(), out length)) {
            throw new CssParseException(c.abgw());
        }
        // Both the original token and its parsed length are kept in the value.
        return new CssValue3(c.abgw(), length);
    }

    protected override PropertyBase<CssValue3> CreateInstance()
    {
        return new PauseBeforeProperty();
    }

    #region PauseBefore.Initial

    public static PauseBeforeProperty Initial()
    {
        return new PauseBeforeProperty(new CssValue3(ComponentValue.wwy(), new CssLength(0, CssUnitType.Number)));
    }

    #endregion
}
