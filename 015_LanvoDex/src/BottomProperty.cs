using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class BottomProperty : CssPropertyValue<NullableLengthValue>
{
    internal BottomProperty(Token firstToken, IList<Token> tokenList) : base(PropertyType.Bottom, firstToken, tokenList)
    {
    }

    internal BottomProperty(NullableLengthValue val): base(PropertyType.Bottom, val)
    {
    }

    private BottomProperty()
    {
    }

    protected override CssPropertyValue<NullableLengthValue> CreateInstance()
    {
        return new BottomProperty();
    }

    public static BottomProperty CreateDefault()
    {
        return new BottomProperty(NullableLengthValue.Default());
    }
}
