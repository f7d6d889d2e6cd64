/*
 * Parses the elevation CSS property from its current value term into an ElevationValue, accepting
 * either an angle or a keyword. Angle tokens in deg, rad or grad go straight to AngleValueParser.
 * Keywords go through TypedValueParser and are mapped either to fixed angles or to the special
 * higher and lower values.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class ElevationProperty : CssProperty<ElevationValue> {

    #region Constructors (4) 

    internal ElevationProperty(CssTerm propertyTerm, IList<CssTerm> terms)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.Elevation, propertyTerm, terms) {
    }

    private ElevationProperty() {
    }

    internal ElevationProperty(ElevationValue value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.Elevation, value) {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static ElevationProperty CreateDefault() {
        return new ElevationProperty(ElevationValue.CreateDefault());
    }

    #endregion Constructors 

    #region Methods (2) 

    // Internal Methods (1) 

    internal override ElevationValue ComputeElevation(IList<CssTerm> terms) {
        // Only the reader's current term is examined, and any further terms are not read here.
        CssValueReader reader = new CssValueReader(base.GetPropertyTerm(), terms);
        LanvoDex.General.Paper.Css.Model.Elevation elevation;
        CssLength angle = null;
        LanvoDex.General.Paper.Css.Parser.TokenType tokenType = reader.GetCurrent().GetTokenType();
        // Angle units are checked by token type first, so a deg, rad or grad token that fails to
        // parse throws rather than falling back to keyword parsing.
        switch (tokenType) {
            case LanvoDex.General.Paper.Css.Parser.TokenType.ValueDeg:
            case LanvoDex.General.Paper.Css.Parser.TokenType.ValueRad:
            case LanvoDex.General.Paper.Css.Parser.TokenType.ValueGrad:
                if (new AngleValueParser().TryParse(reader.GetCurrent(), out angle) == true) {
                    return new ElevationValue(reader.GetCurrent(), angle);
                }
                throw new CssParseException(reader.GetCurrent());
        }
        if (new TypedValueParser<LanvoDex.General.Paper.Css.Model.Elevation>().TryParse(reader.GetCurrent(), out elevation) == false) {
            throw new CssParseException(reader.GetCurrent());
        }
        // Below, level and above become fixed degree angles: below gives -90 deg, level 0 deg and
        // above 90 deg. Higher and lower are relative, so they return their factory values without
        // an angle.
        switch (elevation) {
            case LanvoDex.General.Paper.Css.Model.Elevation.Below:
                angle = new CssLength(-90f, LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
                break;
            case LanvoDex.General.Paper.Css.Model.Elevation.Level:
                angle = new CssLength(0f, LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
                break;
            case LanvoDex.General.Paper.Css.Model.Elevation.Above:
                angle = new CssLength(90f, LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
                break;
            case LanvoDex.General.Paper.Css.Model.Elevation.Higher:
                return ElevationValue.CreateHigher();
            case LanvoDex.General.Paper.Css.Model.Elevation.Lower:
                return ElevationValue.CreateLower();
        }
        return new ElevationValue(reader.GetCurrent(), angle);
    }

    protected override CssProperty<ElevationValue> CreateEmpty() {
        return new ElevationProperty();
    }

    #endregion Methods 
}
