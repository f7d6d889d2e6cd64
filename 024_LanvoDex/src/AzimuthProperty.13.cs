/*
 * Turns the terms of an azimuth value into one PropertyValue. An angle term returns its parsed
 * length at once. Otherwise, keyword terms map to fixed degree values and a behind keyword sets a
 * flag. After the loop, a set flag mirrors the angle around 180 degrees, and the angle, the last
 * keyword term and the flag are returned. CreateDefault wraps PropertyValue.nnu().
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

class AzimuthProperty
    : PropertyBase<PropertyValue>
{
    internal AzimuthProperty(CssTerm term, IList<CssTerm> terms)
        : base(PropertyType.Azimuth, term, terms)
    {
    }

    AzimuthProperty()
    {
    }

    internal AzimuthProperty(PropertyValue value)
        : base(PropertyType.Azimuth, value)
    {
    }

    internal override PropertyValue Parse(IList<CssTerm> terms)
    {
        // currentTerm and degree keep the last keyword term and its angle, so a later keyword
        // replaces an earlier one.
        CssTerm currentTerm = null;
        TokenType type;
        CssLength degree = null;
        var behind = false;

        foreach (var term in terms)
        {
            type = term.wha();

            switch (type)
            {
                case TokenType.ValueDeg:
                case TokenType.ValueRad:
                case TokenType.ValueGrad:
                    CssLength azimuth;
                    // An angle term ends the loop. Its value is returned without the behind flag,
                    // whatever came before it, and a term LengthParser rejects throws.
                    if (new LengthParser().__n5feceb66ffc86f38d952786c(term, out azimuth))
                    {
                        return new PropertyValue(term, azimuth);
                    }

                    throw new CssValueException(term);
                // Important terms are skipped without affecting the result.
                case TokenType.Important:
                    break;
                case TokenType.KeywordBehind:
                    behind = true;
                    break;
                default:
                    Azimuth side;
                    if (!new EnumParser<Azimuth>().__n5feceb66ffc86f38d952786c(term, out side))
                    {
                        throw new CssValueException(term);
                    }

                    currentTerm = term;

                    // Leftwards and rightwards return fixed values at once. The other keywords set
                    // a fixed angle in degrees, for example left as 320 and right-side as 90.
                    switch (side)
                    {
                        case Azimuth.Leftwards:
                            return PropertyValue.nnv();
                        case Azimuth.Rightwards:
                            return PropertyValue.nnw();
                        case Azimuth.FarLeft:
                            degree = new CssLength(300f, CssUnitType.Deg);
                            break;
                        case Azimuth.Left:
                            degree = new CssLength(320f, CssUnitType.Deg);
                            break;
                        case Azimuth.CenterLeft:
                            degree = new CssLength(340f, CssUnitType.Deg);
                            break;
                        case Azimuth.Center:
                            degree = new CssLength(0f, CssUnitType.Deg);
                            break;
                        case Azimuth.CenterRight:
                            degree = new CssLength(20f, CssUnitType.Deg);
                            break;
                        case Azimuth.Right:
                            degree = new CssLength(40f, CssUnitType.Deg);
                            break;
                        case Azimuth.FarRight:
                            degree = new CssLength(60f, CssUnitType.Deg);
                            break;
                        case Azimuth.LeftSide:
                            degree = new CssLength(270f, CssUnitType.Deg);
                            break;
                        case Azimuth.RightSide:
                            degree = new CssLength(90f, CssUnitType.Deg);
                            break;
                    }

                    break;
            }
        }

        if (behind)
        {
            if (degree == null)
            {
                degree = new CssLength(0f, CssUnitType.Deg);
            }
            // Mirrors the angle across the left-right axis. Angles up to 180 become 180 minus the
            // angle and larger ones become 540 minus it, so the result stays within 0 to 360.
            // Examples: left behind is 540 - 320 = 220, center-right behind is 180 - 20 = 160, and
            // behind alone is 180.
            if (degree.iuw() <= 180f)
            {
                degree = new CssLength(180f - degree.iuw(), CssUnitType.Deg);
            }
            else if (degree.iuw() > 180f)
            {
                degree = new CssLength(540f - degree.iuw(), CssUnitType.Deg);
            }
        }

        // currentTerm is null when no keyword was read, and degree stays null when neither a
        // keyword nor behind was read.
        return new PropertyValue(currentTerm, degree, behind);
    }

    protected override PropertyBase<PropertyValue> Parse()
    {
        return new AzimuthProperty();
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public static AzimuthProperty CreateDefault()
    {
        return new AzimuthProperty(PropertyValue.nnu());
    }
}
