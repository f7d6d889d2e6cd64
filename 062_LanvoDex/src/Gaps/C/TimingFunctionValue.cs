// The value of the animation-timing-function / transition-timing-function properties: the timing-function
// list as the declaration wrote it, or ease (the initial value). Held by no folder under any name (every
// property copy only builds it); written from its callers: 015 AnimationTimingFunctionProperty and
// TransitionTimingFunctionProperty hand it all the declaration's tokens unchanged and take their initial value
// from Default()/CreateDefault(); the computed-style accessors (LanvoDex.cs, zSpireLib) return it.
using System.Collections.Generic;
using System.Text;
using LanvoDex.General.Paper.Css.Model;

internal class TimingFunctionValue : CssExpression
{
    private readonly IList<Token> functions;

    internal TimingFunctionValue(IList<Token> tokens)
        : base(tokens[0])
    {
        functions = tokens;
    }

    private TimingFunctionValue()
        : base(Token.CreateEmpty())
    {
        functions = null;
    }

    internal static TimingFunctionValue Default()
    {
        return new TimingFunctionValue();
    }

    internal static TimingFunctionValue CreateDefault()
    {
        return Default();
    }

    protected override string BuildText()
    {
        if (functions == null)
        {
            return CssConverterRegistry.GetConverter<TimingFunction>().Format(TimingFunction.Ease);
        }
        StringBuilder builder = new StringBuilder();
        foreach (Token token in functions)
        {
            if (builder.Length > 0)
            {
                builder.Append(' ');
            }
            builder.Append(token.RawValue);
        }
        return builder.ToString();
    }
}
