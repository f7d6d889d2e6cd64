// The current token of the CSS tokenizer: the public form of its IEnumerator<Token>.Current, which
// its callers read as Current / GetCurrentToken() and the tokenizer itself as CurrentToken().
using System;
using System.Collections.Generic;

internal partial class CssTokenizer
{
    public Token Current
    {
        get { return this.GetTokenEnumerator().Current; }
    }

    internal Token CurrentToken()
    {
        return this.Current;
    }

    internal Token GetCurrentToken()
    {
        return this.Current;
    }

    // The next token, as the twin TokenStream.Next(): moves on and returns the current token (the
    // transform parser reads each function argument with it).
    internal Token Next()
    {
        if (!MoveNext())
        {
            throw new InvalidOperationException();
        }
        return this.Current;
    }
}
