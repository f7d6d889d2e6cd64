/*
 * Parses nav-index from the first token into a LengthValue2 and rejects values that are zero or
 * negative. CreateInitial builds an auto keyword length paired with an empty token.
 */
using System.Collections.Generic;

internal class NavIndexProperty : PropertyBase2<LengthValue2>
{
    internal NavIndexProperty(CssToken nameToken, IList<CssToken> tokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.NavIndex, nameToken, tokens)
    {
    }
    
    /// <summary>
    /// Private, so outside the class a value-based instance comes only from CreateInitial.
    /// </summary>
    private NavIndexProperty(LengthValue2 value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.NavIndex, value)
    {
    }
    
    private NavIndexProperty()
    {
    }
    
    internal override LengthValue2 ParseValue(IList<CssToken> tokens)
    {
        ValueReader reader = new ValueReader(GetNameToken(), tokens);
        LengthValue2 number = new LengthValue2(reader.Current());
        // The check is <= 0, so both 0 and -1 throw, while 1 is accepted.
        if (number.GetLength().GetValue() <= 0)
        {
            throw new CssParseException(reader.Current());
        }

        return number;
    }
    
    protected override PropertyBase2<LengthValue2> CreateDefault()
    {
        return new NavIndexProperty();
    }
    
    internal static NavIndexProperty CreateInitial()
    {
        //auto
        return new NavIndexProperty(new LengthValue2(CssToken.CreateEmpty(), CssKeywordLength.CreateAuto()));
    }
}
