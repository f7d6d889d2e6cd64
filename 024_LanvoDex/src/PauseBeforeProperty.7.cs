/*
 * Declares the pause-before property, whose value pairs a token with a CssLength parsed in
 * dimension mode, and starts from a unitless zero.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;


internal class PauseBeforeProperty : CssProperty<CssPerspectiveValue>
{
    internal PauseBeforeProperty(CssValue2 source, IList<CssValue2> values) : base(PropertyType.PauseBefore, source, values)
    {
    }

    private PauseBeforeProperty() : base()
    {
    }

    internal PauseBeforeProperty(CssPerspectiveValue initial) : base(PropertyType.PauseBefore, initial)
    {
    }

    internal override CssPerspectiveValue BuildValue(IList<CssValue2> values)
    {
        var reader = new NumberParser(Source, values);
        CssLength result;
        // LengthValueParser(true) accepts unitless numbers as CssUnitType.Number, so a bare "2"
        // parses as 2 rather than 2px; a token it rejects raises CssParseException.
        if (!new LengthValueParser(true).TryParse(reader.ReadToEnd(), out result))
        {
            throw new CssParseException(reader.ReadToEnd());
        }
        return new CssPerspectiveValue(reader.ReadToEnd(), result);
    }

    protected override CssProperty<CssPerspectiveValue> CreateEmpty()
    {
        return new PauseBeforeProperty();
    }

    /// <summary>
    /// Each read builds a new instance from CssValue2.zero and a 0 length with CssUnitType.Number.
    /// </summary>
    public static PauseBeforeProperty Default
    {
        get { return new PauseBeforeProperty(new CssPerspectiveValue(CssValue2.zero, new CssLength(0f, CssUnitType.Number))); }
    }
}
