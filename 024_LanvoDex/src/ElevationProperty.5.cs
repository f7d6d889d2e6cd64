/*
 * Parses the elevation property from either an angle or an Elevation keyword. Below, level and
 * above are turned into fixed degree angles, while higher and lower are returned as predefined
 * values. Only the reader's current token is examined.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// http://www.w3.org/TR/CSS21/visuren.html#propdef-elevation
/// </summary>
class ElevationProperty : PropertyBase<ElevationValue>
{
    internal ElevationProperty( ComponentValue declarationName, IList<ComponentValue> values )
        : base( PropertyType.Elevation, declarationName, values )
    { }

    private ElevationProperty()
        : base()
    { }

    internal ElevationProperty( ElevationValue value )
        : base( PropertyType.Elevation, value )
    { }

    /// <summary>
    /// Angle tokens are handled first; any other token must name an Elevation member, or an
    /// InvalidValueException is raised.
    /// </summary>
    internal override ElevationValue ParseValue( IList<ComponentValue> values )
    {
        Elevation elevation;
        PropertyValueReader parser = new PropertyValueReader( this.DeclarationName, values );
        CssNumber anlgeValue = null;
        //'<angle>' | below | level | above | higher | lower
        TokenType token = parser.Current.Type;
        switch ( token )
        {
            // Deg, rad and grad tokens are checked by AngleValueParser and keep their own unit; a
            // failed parse throws rather than falling back to the keyword path.
            case TokenType.ValueDeg:
            case TokenType.ValueRad:
            case TokenType.ValueGrad:
                if ( new AngleValueParser().TryParse( parser.Current, out anlgeValue ) )
                {
                    return new ElevationValue( parser.Current, anlgeValue );
                }
                else
                {
                    throw new InvalidValueException( parser.Current );
                }
        }
        if ( !new EnumParser<Elevation>().TryParse( parser.Current, out elevation ) )
        {
            throw new InvalidValueException( parser.Current );
        }
        // Absolute keywords become degree angles stored with the source token; for example below
        // gives -90deg, level 0deg and above 90deg.
        switch ( elevation )
        {
            case Elevation.Below:
                anlgeValue = new CssNumber( -90.0f, CssUnitType.Deg );
                break;
            case Elevation.Level:
                anlgeValue = new CssNumber( 0f, CssUnitType.Deg );
                break;
            case Elevation.Above:
                anlgeValue = new CssNumber( 90.0f, CssUnitType.Deg );
                break;
            // Higher and lower carry no fixed angle, so the predefined values are returned
            // directly.
            case Elevation.Higher:
                return ElevationValue.Higher;
            case Elevation.Lower:
                return ElevationValue.Lower;
            default:
                break;
        }
        return new ElevationValue( parser.Current, anlgeValue );
    }


    protected override PropertyBase<ElevationValue> CreateInstance()
    {
        return new ElevationProperty();
    }

    /// <summary>
    /// Each read builds a new instance set to ElevationValue.Level.
    /// </summary>
    public static ElevationProperty Initial
    {
        get
        {
            return new ElevationProperty( ElevationValue.Level );
        }
    }

}
