/*
 * Holds a list of strings stripped of surrounding quotes and renders them back as CSS text. It can
 * be built from tokens or from plain strings. When built from tokens it keeps them and renders
 * from their ToCss output, so the trimming shows only through Values(). When built from strings it
 * renders the trimmed strings themselves.
 */
using System;
using System.Collections.Generic;
using System.Text;

internal class QuotedValueList : CssValue2
{
    private IList<string> values;
    private IList<TokenReader> tokens;

    internal QuotedValueList(IList<TokenReader> tokens)
        : base(TokenReader.Empty())
    {
        this.values = new List<string>();
        this.tokens = tokens;
        foreach (TokenReader token in tokens)
        {
            this.values.Add(token.Text());
        }
        // Fills a fresh list from the token texts and then trims that list in place.
        this.SetValues((IList<string>)this.values);
    }

    internal QuotedValueList(IList<string> values)
        : base(TokenReader.Empty())
    {
        // The caller's list is trimmed in place and kept rather than copied; tokens stays null,
        // which selects the string branch in GetText.
        this.SetValues(values);
    }

    private void SetValues(IList<string> values)
    {
        for (int i = 0; i < values.Count; i++)
        {
            // Trim removes every leading and trailing single or double quote, so 'Arial' with its
            // quotes becomes Arial, and "'x'" becomes x.
            values[i] = values[i].Trim(new char[] { '\'', '"' });
        }
        this.values = values;
    }

    /// <summary>
    /// Gets the list of values.
    /// </summary>
    public IList<string> Values()
    {
        return this.values;
    }

    protected override string GetText()
    {
        // Returning here also keeps the two-character trim at the end from running on an empty
        // buffer.
        if (this.Values().Count == 0)
        {
            return string.Empty;
        }
        StringBuilder builder = new StringBuilder();
        if (this.tokens == null)
        {
            foreach (string value in this.values)
            {
                builder.AppendFormat(jv.Ⅱ(21712), value);
            }
        }
        else
        {
            foreach (TokenReader token in this.tokens)
            {
                builder.AppendFormat(jv.Ⅱ(21712), token.ToCss());
            }
        }
        // Drops the last two characters of the joined text.
        return builder.ToString(0, builder.Length - 2);
    }

    /// <summary>
    /// Returns an empty list.
    /// </summary>
    /// <returns></returns>
    internal static QuotedValueList Empty()
    {
        // An empty token array yields no values, so GetText of this list returns an empty string.
        return new QuotedValueList((IList<TokenReader>)new TokenReader[0]);
    }
}
