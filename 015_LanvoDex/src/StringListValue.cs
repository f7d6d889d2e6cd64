/*
 * Holds a CSS list of strings or the none keyword, built from tokens, and writes it back as text.
 * A none value keeps no list, so GetValues returns null for it.
 */
using System;
using System.Collections.Generic;
using System.Text;

internal class StringListValue : CssExpression
{
    private bool isNone;

    private System.Collections.Generic.IList<string> values;

    internal StringListValue() : base(Token.CreateEmpty())
    {
    }

    /// <summary>
    /// The base call reads the first token, so the list must hold at least one. Only a lone none
    /// token gives a none value; none among other tokens is rejected as a non-string.
    /// </summary>
    internal StringListValue(System.Collections.Generic.IList<Token> A_0) : base(A_0[0])
    {
        if ((A_0.Count == 1))
        {
            if ((A_0[0].Kind == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone))
            {
                this.isNone = true;
                return;
            }
        }
        this.values = new System.Collections.Generic.List<string>();
        foreach (Token token in A_0)
        {
            if (token.Kind != LanvoDex.General.Paper.Css.Parser.TokenType.String)
            {
                throw new UnexpectedTokenException(token);
            }
            // Trim strips every leading and trailing single or double quote, so 'Arial' becomes
            // Arial.
            this.values.Add(token.Value.Trim('\'', '"'));
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    protected override string BuildText()
    {
        System.Text.StringBuilder string_builder = new System.Text.StringBuilder();
        if (this.IsNone())
        {
            string_builder.Append(LanvoDex.Actions.PdfNamedAction.b("", 3));
            return string_builder.ToString();
        }
        // Each value goes through the format string, and a separator follows every value except
        // the last. For two values a and b, the output is formatted a, then the separator, then
        // formatted b.
        for (int num = 0; num < this.values.Count; num++)
        {
            string_builder.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 3), this.values[num]);
            if (num != (this.values.Count - 1))
            {
                string_builder.Append(LanvoDex.Actions.PdfNamedAction.b("", 3));
            }
        }
        return string_builder.ToString();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal static StringListValue CreateNone()
    {
        StringListValue specialCaseNoneValue;
        specialCaseNoneValue = new StringListValue();
        specialCaseNoneValue.isNone = true;
        return specialCaseNoneValue;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsNone()
    {
        return this.isNone;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public System.Collections.Generic.IList<string> GetValues()
    {
        return this.values;
    }
}
