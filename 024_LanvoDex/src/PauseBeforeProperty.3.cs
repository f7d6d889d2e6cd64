/*
 * Models pause-before with a CssRangeValue. CreateValue takes the last term, parses it with a
 * CssLengthParser constructed with true, and on success pairs the term with the length.
 * CreateInitial sets zero in the plain number unit, and CreateEmpty returns a blank instance.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class PauseBeforeProperty : CssPropertyBase<CssRangeValue>
{
    internal PauseBeforeProperty(CssTerm propertyValue, IList<CssTerm> propertyValues)
        : base(PropertyType.PauseBefore, propertyValue, propertyValues)
    {
    }
    private PauseBeforeProperty()
    {
    }
    internal PauseBeforeProperty(CssRangeValue time)
        : base(PropertyType.PauseBefore, time)
    {
    }

    /// <summary>
    /// Earlier terms are not checked; only the last one decides the value. A term the parser
    /// rejects raises a CssParseException citing that term, so no partial value is returned.
    /// </summary>
    internal override CssRangeValue CreateValue(IList<CssTerm> propertyValues)
    {
        CssTermReader values = new CssTermReader(Source(), propertyValues);
        CssLength length;
        if (new CssLengthParser(true).Parser(values.GetLast(), out length))
        {
            return new CssRangeValue(values.GetLast(), length);
        }
        throw new CssParseException(values.GetLast());
    }

    protected override CssPropertyBase<CssRangeValue> CreateEmpty()
    {
        return new PauseBeforeProperty();
    }

    #region Keyword value instance
    /// <summary>
    /// The value of this property is specified as the default value of 0.
    /// </summary>
    public static PauseBeforeProperty CreateInitial()
    {
        return new PauseBeforeProperty(new CssRangeValue(CssTerm.Instance(),
                new CssLength(0f, CssUnitType.Number)));
    }
    #endregion
}
