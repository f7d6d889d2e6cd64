/*
 * Parses the tokens of the azimuth property into a PropertyValue that holds an angle. An explicit
 * degree, radian or grad angle is returned at once through AngleTermParser, and the leftwards and
 * rightwards keywords also return at once. Other keywords map to fixed degree angles, and a behind
 * keyword mirrors the angle to the rear before the value is built. CreateDefault wraps
 * PropertyValue.Inherit through the cloning constructor, and CreateEmpty uses the private
 * constructor.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class AzimuthParser : Property<PropertyValue>
{
    internal AzimuthParser(ValueDescriptor model, IList<ValueDescriptor> errors)
        : base(PropertyType.Azimuth, model, errors)
    {
    }

    private AzimuthParser()
    {
    }

    internal AzimuthParser(PropertyValue clone)
        :
        base(PropertyType.Azimuth, clone)
    {
    }

    /// <summary>
    /// Scans every descriptor in errors. Each recognised keyword overwrites type and average, so
    /// the last one wins, and !important tokens are ignored.
    /// </summary>
    internal override PropertyValue ParseAzimuth(IList<ValueDescriptor> errors)
    {
        ValueDescriptor type = null;
        Angle average = null;
        TokenType token;
        Azimuth keyword;
        Boolean behind = false;

        foreach (var item in errors)
        {
            token = item.GetTokenType();

            switch (token)
            {
                case TokenType.ValueDeg:
                case TokenType.ValueRad:
                case TokenType.ValueGrad:
                    // Returns before the behind step, so an explicit angle is kept as written even
                    // if behind was seen.
                    if (new AngleTermParser().TryParse(item, out average))
                    {
                        return new PropertyValue(item, average);
                    }

                    throw new RuleException(item);

                case TokenType.Important:
                    break;

                case TokenType.KeywordBehind:
                    behind = true;
                    break;

                default:
                    // Any other token must name an Azimuth member, or the whole value is rejected.
                    if (!new EnumTermParser<Azimuth>().TryParse(item, out keyword))
                    {
                        throw new RuleException(item);
                    }

                    type = item;

                    switch (keyword)
                    {
                        // The keyword angles run clockwise from center at 0 degrees, with the left
                        // positions from 270 to 340 and the right ones from 20 to 90.
                        case Azimuth.LeftSide:
                            average = new Angle(270f, CssUnitType.Deg);
                            break;

                        case Azimuth.FarLeft:
                            average = new Angle(300f, CssUnitType.Deg);
                            break;

                        case Azimuth.Left:
                            average = new Angle(320f, CssUnitType.Deg);
                            break;

                        case Azimuth.CenterLeft:
                            average = new Angle(340f, CssUnitType.Deg);
                            break;

                        case Azimuth.Center:
                            average = new Angle(0f, CssUnitType.Deg);
                            break;

                        case Azimuth.CenterRight:
                            average = new Angle(20f, CssUnitType.Deg);
                            break;

                        case Azimuth.Right:
                            average = new Angle(40f, CssUnitType.Deg);
                            break;

                        case Azimuth.FarRight:
                            average = new Angle(60f, CssUnitType.Deg);
                            break;

                        case Azimuth.RightSide:
                            average = new Angle(90f, CssUnitType.Deg);
                            break;

                        case Azimuth.Leftwards:
                            return PropertyValue.Left();

                        case Azimuth.Rightwards:
                            return PropertyValue.Right();
                    }

                    break;
            }
        }

        if (behind)
        {
            if (average == null)
            {
                // Behind on its own starts from center, so it yields 180 degrees.
                average = new Angle(0f, CssUnitType.Deg);
            }
            // Mirrors a front angle to the back. For example, right at 40 becomes 140, and left at
            // 320 becomes 540 - 320 = 220. At this point average can only come from the keyword
            // table, so its value is in degrees.
            if (average.GetValue() <= 180f)
            {
                average = new Angle(180f - average.GetValue(), CssUnitType.Deg);
            }
            else if (average.GetValue() > 180f)
            {
                average = new Angle(540f - average.GetValue(), CssUnitType.Deg);
            }
        }

        // Without behind, the keyword angle is kept as it is. If neither a keyword nor behind was
        // seen, type and average both stay null.
        return new PropertyValue(type, average, behind);
    }

    protected override Property<PropertyValue> CreateEmpty()
    {
        return new AzimuthParser();
    }

    public static AzimuthParser CreateDefault()
    {
        return new AzimuthParser(PropertyValue.Inherit());
    }
}
