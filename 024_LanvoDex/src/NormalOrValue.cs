/*
 * Holds either the CSS keyword normal, kept as a flag, or a value parsed from a token. The
 * parameterless constructor and CreateNormal both produce the normal case.
 */
using System.Text;
using LanvoDex.General.Paper.Css.Parser;

internal class NormalOrValue : CssValueBase
{
    private bool isNormal;
    private CssValue value;

    internal NormalOrValue()
        : base(CssToken.wjy())
    {
        this.isNormal = true;
    }

    internal NormalOrValue(CssToken token)
        : base(token)
    {
        // A KeywordNormal token only sets the flag and leaves value null. Any other token goes
        // through a ValueParser built with true, and the result is wrapped by CssValue.
        if (token.wjw() == TokenType.KeywordNormal)
        {
            this.isNormal = true;
        }
        else
        {
            this.value = CssValue.__n4b227777d4dd1fc61c6f884f(new ValueParser(true).__n5feceb66ffc86f38d952786c(token));
        }
    }

    protected override string ToCssString()
    {
        StringBuilder builder = new StringBuilder();
        if (this.IsNormal())
        {
            builder.Append("");
        }
        else
        {
            builder.Append(this.Value());
        }
        return builder.ToString();
    }

    public bool IsNormal()
    {
        return isNormal;
    }

    public CssValue Value()
    {
        return value;
    }

    internal static NormalOrValue CreateNormal()
    {
        return new NormalOrValue();
    }
}
