/*
 * Holds either the initial state or an integer taken from a token that is either the initial
 * keyword or a length, which is resolved and cast to int. SetIntegerValue clears the initial flag,
 * so the two states never hold together. Rendering prints "!" for initial and the number
 * otherwise.
 */
using System;
using System.Linq;
using System.Text;
using LanvoDex.General.Paper.Css.Parser;

internal class InitialOrIntegerValue : CssValueNode
{
    private bool isInitial;

    private int integerValue;

    internal InitialOrIntegerValue()
        : base(CssToken.CreateEmpty())
    {
        this.isInitial = true;
    }

    internal InitialOrIntegerValue(CssToken token)
        : base(token)
    {
        if (token.Type == TokenType.KeywordInitial)
        {
            this.isInitial = true;
            return;
        }            
        // Goes through SetIntegerValue so the initial flag is cleared in the same step that stores
        // the value.
        this.SetIntegerValue((int)CssLength.Resolve(new CssLengthParser(true).Parse(token)).NumericValue);
    }

    protected override string RenderText()
    {
        StringBuilder builder = new StringBuilder();
        if (this.isInitial)
        {
            builder.Append("!");
        }
        else
        {
            builder.Append(this.IntegerValue);
        }
        return builder.ToString();
    }

    internal static InitialOrIntegerValue CreateInitial()
    {
        return new InitialOrIntegerValue();
    }

    public bool IsInitial
    {
        get
        {
            return this.isInitial;
        }
    }

    public int IntegerValue
    {
        get
        {
            return this.integerValue;
        }
    }

    private void SetIntegerValue(int value)
    {
        this.integerValue = value;
        this.isInitial = false;            
    }
}
