/*
 * Holds pitch range as a CssNumberValue; parsing comes from PropertyBase since Parse isn't
 * overridden here, and CreateDefault supplies the value 50.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class PitchRangeProperty : PropertyBase<CssNumberValue>
{
    #region Constructor

    private PitchRangeProperty()
    {
    }

    internal PitchRangeProperty(CssToken owner, IList<CssToken> tokens)
        : base(PropertyType.PitchRange, owner, tokens)
    {
    }

    internal PitchRangeProperty(CssNumberValue range)
        : base(PropertyType.PitchRange, range)
    {
    }

    #endregion

    protected override PropertyBase<CssNumberValue> CreateEmpty()
    {
        // Blank instance from the private constructor, for the base to fill.
        return new PitchRangeProperty();
    }

    #region PitchRangeProperty Members

    #region Override methods

    /// <summary>
    /// Built directly rather than parsed: an empty token paired with the number 50 in the Number
    /// unit type.
    /// </summary>
    public static PitchRangeProperty CreateDefault
    {
        get
        {
            return new PitchRangeProperty(new CssNumberValue(CssToken.CreateEmpty,
                                                             new CssLength2(50f,
                                                                            CssUnitType.Number)));
        }
    }

    #endregion

    #endregion
}
