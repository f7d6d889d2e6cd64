/*
 * Pause-before property whose value is a term paired with a length parsed by a CssLengthParser
 * constructed with true. Tokens that do not parse raise CssParseException.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class PauseBeforeProperty : PropertyBase<PropertyValue>
{
    internal PauseBeforeProperty(CssTerm current, IList<CssTerm> tokens)
        : base(PropertyType.PauseBefore, current, tokens)
    {
    }
    private PauseBeforeProperty()
    {
    }
    internal PauseBeforeProperty(PropertyValue cssValue)
        : base(PropertyType.PauseBefore, cssValue)
    {
    }
    internal override PropertyValue ParseValue(IList<CssTerm> tokens)
    {
        // The reader is used only through adee(), which is called up to three times: to parse, to
        // report a failure, and to store the term next to the parsed time.
        var helper = new ComponentValueReader(izz(), tokens);
        CssLength time;
        if (!new CssLengthParser(true).__n5feceb66ffc86f38d952786c(helper.adee(), out time))
        {
            throw new CssParseException(helper.adee());
        }
        return new PropertyValue(helper.adee(), time);
    }

    protected override PropertyBase<PropertyValue> CreateInstance()
    {
        return new PauseBeforeProperty();
    }

    public static PauseBeforeProperty CreateDefault()
    {
        // The default is the ykm() term with a unitless zero length.
        return new PauseBeforeProperty(new PropertyValue(CssTerm.ykm(), new CssLength(0, CssUnitType.Number)));
    }
}
