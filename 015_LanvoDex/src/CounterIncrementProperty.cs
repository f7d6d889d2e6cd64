/*
 * Represents the counter-increment property, turning its tokens into a CounterValue and defaulting
 * to the none value.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class CounterIncrementProperty : TypedStyleProperty<CounterValue>
{
    private CounterIncrementProperty()
    {
    }
    
    internal CounterIncrementProperty(CounterValue value)
         : base(PropertyType.CounterIncrement, value)
    {
    }
    
    internal CounterIncrementProperty(TokenReader token, System.Collections.Generic.IList<TokenReader> tokens)
         : base(PropertyType.CounterIncrement, token, tokens)
    {
    }

    internal override CounterValue TypedValue(System.Collections.Generic.IList<TokenReader> tokens)
    {
        // Only the reader's token is tested: the none keyword gives CounterValue.CreateNone, and
        // any other token hands the full token list, not just that token, to CounterValue.
        var reader = new SingleValueReader(PropertyKind(), tokens);
        return ((reader.Token().GetTokenType() == TokenType.KeywordNone) ? CounterValue.CreateNone() : new CounterValue(tokens));
    }

    protected override TypedStyleProperty<CounterValue> CreateInstance()
    {
        
        return new CounterIncrementProperty();
    }
    
    public static CounterIncrementProperty Default()
    {
        
        // Default uses the same none value that parsing the none keyword yields.
        return new CounterIncrementProperty(CounterValue.CreateNone());
    }
}
