/*
 * Parses nav-index as a UnitValue that must be greater than zero. The auto default can only be
 * created through Default, because the value constructor is private.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class NavIndexSingleProperty : CssPropertyGeneric<UnitValue>
{
    internal NavIndexSingleProperty(CssTerm term, IList<CssTerm> listTerms)
        : base(PropertyType.NavIndex, term, listTerms)
    {

    }

    private NavIndexSingleProperty(UnitValue unitValue)
        : base(PropertyType.NavIndex, unitValue)
    {

    }

    private NavIndexSingleProperty()
    {

    }

    #region Overrides of CssPropertyGeneric<UnitValue>

    /// <summary>
    /// The resolver's current term becomes a UnitValue and its numeric value is checked. For
    /// example, 3 is accepted, while 0 or -1 throws on that term.
    /// </summary>
    internal override UnitValue Parse(IList<CssTerm> listTerms)
    {
        GeneralResolver generalResolver = new GeneralResolver(Term, listTerms);
        UnitValue unitValue = new UnitValue(generalResolver.CurrentTerm);
        if(unitValue.GetValue().GetValue() <= 0)
            throw new CssParseException(generalResolver.CurrentTerm);
        return unitValue;
    }

    /// <summary>
    /// Returns a blank instance of this type for the base class.
    /// </summary>
    protected override CssPropertyGeneric<UnitValue> CreateInstance()
    {
        return new NavIndexSingleProperty();
    }

    internal static NavIndexSingleProperty Default
    {
        // The default is auto with an empty term, so it carries no source position.
        get { return new NavIndexSingleProperty(new UnitValue(CssTerm.Empty, CssLengthConstants.Auto)); }
    }
    #endregion
}
