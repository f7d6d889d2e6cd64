/*
 * Turns azimuth tokens into an AzimuthValue. An angle token is returned at once, while keywords
 * map to fixed degree angles. A "behind" keyword then mirrors that angle from front to back. The
 * other constructors and CreateEmpty or CreateDefault supply blank or centred instances without
 * parsing.
 */
using System;
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Represents an azimuth value.
/// </summary>
internal class AzimuthParser : CssProperty<AzimuthValue>
{
    /// <summary>
    /// Initializes new instance of the AzimuthParser class.
    /// </summary>
    /// <param name="token">Initializing token.</param>
    /// <param name="items">Child items.</param>
    internal AzimuthParser(ComponentValue2 token, IList<ComponentValue2> items) :
        base(PropertyType.Azimuth, token, items)
    {
    }

    /// <summary>
    /// Initializes new instance of the AzimuthParser class.
    /// </summary>
    private AzimuthParser()
    {
    }

    /// <summary>
    /// Wraps an already-built value without parsing, as CreateDefault does with the centre value.
    /// </summary>
    internal AzimuthParser(AzimuthValue data) :
        base(PropertyType.Azimuth, data)
    {
    }

    /// <summary>
    /// Parses the specified list of tokens.
    /// </summary>
    /// <param name="tokens">Source tokens.</param>
    /// <returns>Item list.</returns>
    internal override AzimuthValue Parse(IList<ComponentValue2> tokens)
    {
        // Stays null when only "behind" or important tokens appear; the behind step then starts
        // from 0 degrees.
        CssAngle angle = null;
        bool behind = false;
        ComponentValue2 token = null;
        Azimuth azimuth;

        // A later keyword overwrites the angle and token set by an earlier one, so the last
        // keyword wins.
        foreach (var item in tokens)
        {
            switch (item.Type)
            {
                case TokenType.ValueDeg:
                case TokenType.ValueRad:
                case TokenType.ValueGrad:
                    // An angle token returns straight away, so a "behind" seen before it and any
                    // tokens after it have no effect on the result.
                    if (new AngleParser().TryParse(item, out angle))
                    {
                        return new AzimuthValue(item, angle);
                    }
                    throw new CssParseException(item);
                // The important marker is skipped and does not reach the value.
                case TokenType.Important:
                    break;
                case TokenType.KeywordBehind:
                    behind = true;
                    break;
                default:
                    // Every other token must be a known Azimuth keyword; anything else raises a
                    // parse exception.
                    if (!new KeywordParser<Azimuth>().TryParse(item, out azimuth))
                    {
                        throw new CssParseException(item);
                    }

                    token = item;

                    // Keywords use degrees clockwise from centre at 0, so left-side is 270 and
                    // right-side is 90. Leftwards and rightwards return fixed values and ignore
                    // "behind".
                    switch (azimuth)
                    {
                        case Azimuth.LeftSide:
                            angle = new CssAngle(270f, CssUnitType.Deg);
                            break;
                        case Azimuth.FarLeft:
                            angle = new CssAngle(300f, CssUnitType.Deg);
                            break;
                        case Azimuth.Left:
                            angle = new CssAngle(320f, CssUnitType.Deg);
                            break;
                        case Azimuth.CenterLeft:
                            angle = new CssAngle(340f, CssUnitType.Deg);
                            break;
                        case Azimuth.Center:
                            angle = new CssAngle(0f, CssUnitType.Deg);
                            break;
                        case Azimuth.CenterRight:
                            angle = new CssAngle(20f, CssUnitType.Deg);
                            break;
                        case Azimuth.Right:
                            angle = new CssAngle(40f, CssUnitType.Deg);
                            break;
                        case Azimuth.FarRight:
                            angle = new CssAngle(60f, CssUnitType.Deg);
                            break;
                        case Azimuth.RightSide:
                            angle = new CssAngle(90f, CssUnitType.Deg);
                            break;
                        case Azimuth.Leftwards:
                            return AzimuthValue.Left;
                        case Azimuth.Rightwards:
                            return AzimuthValue.Right;
                    }
                    break;
            }
        }

        // Angles here always come from keywords, so they are in degrees. Values up to 180 become
        // 180 minus the value, so right (40) gives 140. Larger values become 540 minus the value,
        // so left (320) gives 220. Centre or no keyword gives 180.
        if (behind)
        {
            if (angle == null)
            {
                angle = new CssAngle(0f, CssUnitType.Deg);
            }

            if (angle.Value <= 180f)
            {
                angle = new CssAngle(180f - angle.Value, CssUnitType.Deg);
            }
            else if (angle.Value > 180f)
            {
                angle = new CssAngle(540f - angle.Value, CssUnitType.Deg);
            }
        }

        // Token is null when no keyword was read, as with "behind" alone.
        return new AzimuthValue(token, angle, behind);
    }

    /// <summary>
    /// Creates an empty property value.
    /// </summary>
    /// <returns>Property value.</returns>
    protected override CssProperty<AzimuthValue> CreateEmpty()
    {
        // Gives the base class a blank instance built by the private constructor.
        return new AzimuthParser();
    }

    public static AzimuthParser CreateDefault()
    {
        // The default is the centre value.
        return new AzimuthParser(AzimuthValue.Center);
    }
}
