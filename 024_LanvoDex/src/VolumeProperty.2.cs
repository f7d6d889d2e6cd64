/*
 * Parses volume into a VolumeValue. A number or percentage token goes through CssLengthParser and
 * must lie between 0 and 100 inclusive, and any other token is looked up as a Volume enum name.
 * Each failure throws a CssParseException naming the current token.
 */
using System.Collections.Generic;

internal class VolumeProperty : PropertyBase2<VolumeValue>
{
    internal VolumeProperty(CssToken nameToken, IList<CssToken> tokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Volume, nameToken, tokens)
    {
    }
    
    internal VolumeProperty(VolumeValue value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Volume, value)
    {
    }
    
    private VolumeProperty()
    {
    }
    
    internal override VolumeValue ParseValue(IList<CssToken> tokens)
    {
        CssLength length;
        ValueReader reader = new ValueReader(GetNameToken(), tokens);

        LanvoDex.General.Paper.Css.Parser.TokenType tokenType = reader.Current().GetTokenType();
        // Only numbers and percentages take the numeric path. A length with a unit such as px
        // falls through to the enum lookup instead.
        if (tokenType == LanvoDex.General.Paper.Css.Parser.TokenType.Number || tokenType == LanvoDex.General.Paper.Css.Parser.TokenType.ValuePercent)
        {
            if (new CssLengthParser(true).TryParse(reader.Current(), out length))
            {
                // Both bounds are inclusive, so 0 and 100 are accepted, while -1 and 100.5 throw.
                // The same limits apply to numbers and to percentages.
                if (length.GetValue() < 0.0f)
                {
                    throw new CssParseException(reader.Current());
                }
                else if (length.GetValue() > 100.0f)
                {
                    throw new CssParseException(reader.Current());
                }
                return new VolumeValue(reader.Current(), length);
            }
            else
            {
                throw new CssParseException(reader.Current());
            }
        }
        else 
        {
            LanvoDex.General.Paper.Css.Model.Volume vol;
            // Keywords are resolved by EnumParser, and a token that matches no Volume member
            // throws below.
            if (new EnumParser<LanvoDex.General.Paper.Css.Model.Volume>().TryParse(reader.Current(), out vol))
            {
                return new VolumeValue(reader.Current(), vol);
            }
            else
            {
                throw new CssParseException(reader.Current());
            }
        }
    }
    
    protected override PropertyBase2<VolumeValue> CreateDefault()
    {
        return new VolumeProperty();
    }
    
    public static VolumeProperty CreateInitial()
    {
        return new VolumeProperty(VolumeValue.CreateInitial());
    }
}
