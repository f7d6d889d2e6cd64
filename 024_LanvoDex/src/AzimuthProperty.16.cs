/*
 * Turns an azimuth token list into one value. An explicit angle is converted and returned at once,
 * and the leftwards and rightwards keywords return their own fixed values. Named positions are
 * mapped to degrees and may be mirrored by 'behind'. Position keywords and 'behind' only set local
 * state inside the loop, and that state is combined after the loop ends.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System;
using System.Collections.Generic;

internal class AzimuthProperty : ValuePropertyBase<AzimuthValue>
{
    internal AzimuthProperty(CssTerm fromValue, IList<CssTerm> values) : base(PropertyType.Azimuth, fromValue, values)
    {
    }

    private AzimuthProperty()
    {
    }

    internal AzimuthProperty(AzimuthValue value) : base(PropertyType.Azimuth, value)
    {
    }

    internal override AzimuthValue ParseValue(IList<CssTerm> values)
    {
        Length2 value = null;
        bool flag = false;
        CssTerm token2 = null;
        foreach (CssTerm token in values)
        {
            Azimuth azimuth;
            switch (token.Type)
            {
                case TokenType.ValueDeg:
                case TokenType.ValueRad:
                case TokenType.ValueGrad:
                    // An angle token returns straight away. A 'behind' read before it is not
                    // applied, and any tokens after it are never read.
                    if (new AngleConverter().TryConvert(token, out value))
                    {
                        return new AzimuthValue(token, value);
                    }
                    throw new CssParseException(token);

                case TokenType.Important:
                    continue;

                case TokenType.KeywordBehind:
                    flag = true;
                    continue;
            }
            // Every other token must resolve to a position keyword, or the parse throws. When
            // several appear, the degrees and token of the last one are kept.
            if (!new LookupResolver<Azimuth>().TryConvert(token, out azimuth))
            {
                throw new CssParseException(token);
            }
            token2 = token;
            switch (azimuth)
            {
                case Azimuth.LeftSide:
                    value = new Length2(270f, LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
                    continue;

                case Azimuth.FarLeft:
                    value = new Length2(300f, LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
                    continue;

                case Azimuth.Left:
                    value = new Length2(320f, LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
                    continue;

                case Azimuth.CenterLeft:
                    value = new Length2(340f, LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
                    continue;

                case Azimuth.Center:
                    value = new Length2(0f, LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
                    continue;

                case Azimuth.CenterRight:
                    value = new Length2(20f, LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
                    continue;

                case Azimuth.Right:
                    value = new Length2(40f, LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
                    continue;

                case Azimuth.FarRight:
                    value = new Length2(60f, LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
                    continue;

                case Azimuth.RightSide:
                    value = new Length2(90f, LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
                    continue;

                case Azimuth.Leftwards:
                    return AzimuthValue.CreateLeftwards();

                case Azimuth.Rightwards:
                    return AzimuthValue.CreateRightwards();
            }
        }
        // 'behind' mirrors the position from front to back. Left (320) becomes 540 − 320 = 220,
        // right (40) becomes 180 − 40 = 140, and center (0) becomes 180. If 'behind' appears with
        // no position, value stays null and only the flag is passed on.
        if (flag && value != null)
        {
            if (value.Value <= 180f)
            {
                value = new Length2(180f - value.Value, LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
            }
            else if (value.Value > 180f)
            {
                value = new Length2(540f - value.Value, LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
            }
        }
        // token2 is the last position keyword read, or null when there was none.
        return new AzimuthValue(token2, value, flag);
    }

    protected override ValuePropertyBase<AzimuthValue> CreateEmpty()
    {
        return new AzimuthProperty();
    }

    public static AzimuthProperty CreateDefault()
    {
        return new AzimuthProperty(AzimuthValue.CreateDefault());
    }
}
