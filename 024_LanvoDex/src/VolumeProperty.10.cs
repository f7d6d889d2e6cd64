/*
 * Parses a volume from its first term, either as a number or percentage limited to 0 through 100
 * or as a keyword of the Volume enum; the initial value is VolumeValue.SilentNormal. Every failure
 * throws CssParseException naming that first term.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class VolumeProperty:PropertyBase<VolumeValue>
{
    internal VolumeProperty(CssValue3 value,IList<CssValue3> terms):base(LanvoDex.General.Paper.Css.Model.PropertyType.Volume,value,terms){}
    internal VolumeProperty(VolumeValue value):base(LanvoDex.General.Paper.Css.Model.PropertyType.Volume,value){}
    private VolumeProperty(){}
    /// <summary>
    /// 解析
    /// </summary>
    /// <param name="terms">要解析的token列表</param>
    /// <returns>解析后的Value</returns>
    internal override VolumeValue ParseValue(IList<CssValue3> terms)
    {
        ValueReader termParser=new ValueReader(ValueToken,terms);
        // Only the first term's token type chooses between the numeric and keyword paths.
        TokenType tokenType=termParser.peek().Type;
        switch(tokenType)
        {
            case TokenType.Number:
            case TokenType.ValuePercent:
            {
                Angle cssLength;
                // A term typed as a number or percentage that still fails to parse into an Angle
                // is rejected.
                if(new NumericValueParser(true).TryParse(termParser.peek(),out cssLength))
                {
                    // The bounds are inclusive and the same for both token types: a parsed value
                    // of 0, 50 or 100 passes, while -1 or 100.5 throws; the unit is not checked
                    // here.
                    if(cssLength.Value<0f||cssLength.Value>100f)
                    {
                        throw new CssParseException(termParser.peek());
                    }
                    return new VolumeValue(termParser.peek(),cssLength);
                }
                throw new CssParseException(termParser.peek());
            }
            default :
            {
                LanvoDex.General.Paper.Css.Model.Volume volume;
                // Any other token type is tried as a keyword of the Volume enum.
                if(new EnumParser<LanvoDex.General.Paper.Css.Model.Volume>().TryParse(termParser.peek(),out volume))
                {
                    return new VolumeValue(termParser.peek(),volume);
                }
                throw new CssParseException(termParser.peek());
            }
        }
    }
    protected override PropertyBase<VolumeValue> CreateDefault()
    {
        return new VolumeProperty();
    }
    
    public static VolumeProperty InitialValue
    {
        get
        {
            return new VolumeProperty(VolumeValue.SilentNormal);
        }
    }
}
