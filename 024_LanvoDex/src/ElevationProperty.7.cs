/*
 * Parses the elevation property from its first CSS token into an ElevationValue, either an
 * explicit angle or a keyword. Keywords map to fixed degree angles, while Higher and Lower become
 * relative values from ElevationValue factories. CreateInitial and CreateEmpty supply default and
 * blank instances.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class ElevationProperty : CssProperty2<ElevationValue>
{
    internal ElevationProperty(CssValue cssValue, IList<CssValue> cssValues)
        : base(PropertyType.Elevation, cssValue, cssValues)
    {
    }

    private ElevationProperty()
    {
    }

    internal ElevationProperty(ElevationValue defaultValue)
        : base(PropertyType.Elevation, defaultValue)
    {
    }

    internal override ElevationValue Parse(IList<CssValue> cssValues)
    {
        // Only the current token is read, so any later tokens in cssValues are ignored here.
        var context = new GridRowSizingParser(GetPropertyType(), cssValues);
        CssDimension angle = null;
        Elevation baseValue;
        switch (context.Current().GetTokenType())
        {
            // A token with any of the three angle units that fails dimension parsing throws rather
            // than falling back to keyword parsing.
            case TokenType.ValueDeg:
            case TokenType.ValueRad:
            case TokenType.ValueGrad:
                if (new DimensionParser().TryParse(context.Current(), out angle))
                    return new ElevationValue(context.Current(), angle);
                throw new CssParseException(context.Current());

            default:
                // A token that is not an angle must name an Elevation member, or parsing fails
                // with that token.
                if (!new EnumParser<Elevation>().TryParse(context.Current(), out baseValue))
                    throw new CssParseException(context.Current());

                // Absolute keywords become angles in degrees, e.g. above gives 90deg and below
                // gives -90deg.
                if (baseValue == Elevation.Level)
                    angle = new CssDimension(0f, CssUnitType.Deg);
                else if (baseValue == Elevation.Above)
                    angle = new CssDimension(90f, CssUnitType.Deg);
                else if (baseValue == Elevation.Higher)
                    return ElevationValue.CreateHigher();
                else if (baseValue == Elevation.Below)
                    angle = new CssDimension(-90f, CssUnitType.Deg);
                else if (baseValue == Elevation.Lower)
                    return ElevationValue.CreateLower();

                // An Elevation member not matched above reaches this line with angle still null.
                return new ElevationValue(context.Current(), angle);
        }
    }

    #region Overrides of CssProperty2<ElevationValue>

    /// <summary>
    /// The blank instance comes from the private constructor, which sets no property type or value.
    /// </summary>
    protected override CssProperty2<ElevationValue> CreateEmpty()
    {
        return new ElevationProperty();
    }

    #endregion

    public static ElevationProperty CreateInitial()
    {
        return new ElevationProperty(ElevationValue.CreateInitial());
    }
}
