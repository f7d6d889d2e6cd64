/*
 * Parses the azimuth property's tokens into an AzimuthValue. The value is one of three things: an
 * explicit deg, rad or grad angle, a direction keyword mapped to a fixed degree angle, or the
 * leftwards or rightwards value. An optional behind keyword mirrors the angle front to back.
 * Instances come from the token-list constructor, from a given value, or as a bare instance via
 * CreateAzimuthParser.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

internal class AzimuthProperty : CssProperty<AzimuthValue>
{

    internal AzimuthProperty(CssValue2 token, IList<CssValue2> tokens)
        : base(PropertyType.Azimuth, token, tokens)
    {
    }

    private AzimuthProperty()
    {
    }

    internal AzimuthProperty(AzimuthValue value)
        : base(PropertyType.Azimuth, value)
    {
    }

    /// <summary>
    /// Walks the tokens in order. An angle token, leftwards or rightwards returns at once and
    /// ignores any behind already seen. For direction keywords, a later one overwrites the earlier
    /// angle and lastToken. An empty list yields a value with a null token and a null angle.
    /// </summary>
    internal override AzimuthValue ParseAzimuth(IList<CssValue2> list)
    {
        CssLength angle = null;
        bool existenceBehind = false;
        CssValue2 lastToken = null;
        foreach (var item in list)
        {
            var type = item.Type;
            switch (type)
            {
                case TokenType.ValueDeg:
                case TokenType.ValueRad:
                case TokenType.ValueGrad:
                    var translator = new AngleParser();
                    // A deg, rad or grad token that fails to convert throws here rather than
                    // falling through to keyword parsing.
                    if (translator.TryParseValue(item, out angle))
                    {
                        return new AzimuthValue(item, angle);
                    }
                    throw new CssParseException(item);
            }
            // The !important marker is skipped so it never reaches the enum parser, which would
            // otherwise throw on it.
            if (type == TokenType.Important)
            {
                continue;
            }
            if (type == TokenType.KeywordBehind)
            {
                existenceBehind = true;
                continue;
            }
            Azimuth azimuth;
            if (!new EnumParser<Azimuth>().TryParseValue(item, out azimuth))
            {
                throw new CssParseException(item);
            }
            lastToken = item;
            switch (azimuth)
            {
                case Azimuth.LeftSide:
                    angle = new CssLength(270f, CssUnitType.Deg);
                    break;
                case Azimuth.FarLeft:
                    angle = new CssLength(300f, CssUnitType.Deg);
                    break;
                case Azimuth.Left:
                    angle = new CssLength(320f, CssUnitType.Deg);
                    break;
                case Azimuth.CenterLeft:
                    angle = new CssLength(340f, CssUnitType.Deg);
                    break;
                case Azimuth.Center:
                    angle = new CssLength(0f, CssUnitType.Deg);
                    break;
                case Azimuth.CenterRight:
                    angle = new CssLength(20f, CssUnitType.Deg);
                    break;
                case Azimuth.Right:
                    angle = new CssLength(40f, CssUnitType.Deg);
                    break;
                case Azimuth.FarRight:
                    angle = new CssLength(60f, CssUnitType.Deg);
                    break;
                case Azimuth.RightSide:
                    angle = new CssLength(90f, CssUnitType.Deg);
                    break;
                case Azimuth.Leftwards:
                    return AzimuthValue.Leftwards;
                case Azimuth.Rightwards:
                    return AzimuthValue.Rightwards;
            }
        }
        // Behind reflects the angle across the left-right axis. Center-right 20 becomes 180 - 20 =
        // 160, left 320 becomes 540 - 320 = 220, and left-side 270 stays 270. Behind with no
        // keyword starts from 0 and becomes 180.
        if (existenceBehind)
        {
            if (angle == null)
            {
                angle = new CssLength(0f, CssUnitType.Deg);
            }
            if (angle.Value <= 180f)
            {
                angle = new CssLength(180f - angle.Value, CssUnitType.Deg);
            }
            else if (angle.Value > 180f)
            {
                angle = new CssLength(540f - angle.Value, CssUnitType.Deg);
            }
        }
        // If behind was the only token, lastToken is still null here and the angle is the 180
        // degrees computed above.
        return new AzimuthValue(lastToken, angle, existenceBehind);
    }

    public static AzimuthProperty CreateDefaultAzimuth()
    {
        return new AzimuthProperty(AzimuthValue.Center);
    }

    protected override CssProperty<AzimuthValue> CreateAzimuthParser()
    {
        return new AzimuthProperty();
    }
}
