/*
 * Models the perspective-origin property as a PositionValue. It can be built from parsed CSS terms
 * plus the important marker, or from a ready PositionValue, and the base class calls two
 * overridden factories for parsing and blank copies.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

internal class PerspectiveOriginValue : ValuePropertyBase<PositionValue> {
    #region .ctor
    internal PerspectiveOriginValue(CssTerm value, IList<CssTerm> important) : base(PropertyType.PerspectiveOrigin, value, important) { }
    internal PerspectiveOriginValue(PositionValue value) : base(PropertyType.PerspectiveOrigin, value) { }
    private PerspectiveOriginValue() { }
    #endregion

    #region abstract override
    /// <summary>
    /// Parsing of the term list is handed to PositionValue's constructor.
    /// </summary>
    internal override PositionValue CreateValue(IList<CssTerm> tokenList) {
        return new PositionValue(tokenList);
    }

    /// <summary>
    /// Returns an empty instance through the private constructor.
    /// </summary>
    protected override ValuePropertyBase<PositionValue> CreateValue() {
        return new PerspectiveOriginValue();
    }
    #endregion

    #region static property
    #region CreateInitial
    /// <summary>
    /// Builds its position from PositionValue.CreateInitial.
    /// </summary>
    public static PerspectiveOriginValue CreateInitial() {
        return new PerspectiveOriginValue(PositionValue.CreateInitial());
    }
    #endregion
    #endregion
}
