/*
 * Declares pitch-range as a UnitValue. This class adds no Parse override, so terms are parsed by
 * the base class. The default is a plain number.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// http://www.w3.org/TR/CSS2/aural.html#propdef-pitch-range
/// </summary>
internal class PitchRangeSingleProperty : CssPropertyGeneric<UnitValue>
{
    private PitchRangeSingleProperty()
    {

    }

    /// <summary>
    /// Keeps the property type, the source term and its term list for the base class.
    /// </summary>
    internal PitchRangeSingleProperty(CssTerm term, IList<CssTerm> listTerms)
        : base(PropertyType.PitchRange, term, listTerms)
    {

    }

    internal PitchRangeSingleProperty(UnitValue value)
        : base(PropertyType.PitchRange, value)
    {

    }

    #region Overrides of CssPropertyGeneric<UnitValue>
    /// <summary>
    /// Returns a blank instance of this type through the private constructor.
    /// </summary>
    protected override CssPropertyGeneric<UnitValue> CreateInstance()
    {
        return new PitchRangeSingleProperty();
    }
    #endregion

    public static PitchRangeSingleProperty Default
    {
        get
        {
            // The default is 50 as a unitless number with an empty source term. A new object is
            // made on each read.
            return new PitchRangeSingleProperty(new UnitValue(CssTerm.Empty, new CssLength(50f, CssUnitType.Number)));
        }
    }

}
