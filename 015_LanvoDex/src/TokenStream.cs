/*
 * Exposes a CssTokenizer as both a sequence and an enumerator of tokens, skipping invalid ones.
 * GetEnumerator returns the stream itself, so every enumeration shares one position, and a stream
 * is read through once unless Reset is called.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;

internal class TokenStream : IEnumerable<Token>, IEnumerator<Token>
{
    private CssTokenizer m_parser;

    public TokenStream(string text)
    {
        m_parser = new CssTokenizer(text);
        // Clears the tokenizer's matchers; PushBack adds patterns back one at a time.
        m_parser.ClearMatchers();
    }

    public void PushBack(TokenPattern pattern)
    {
        m_parser.AddMatcher(pattern);
    }

    public void Dispose()
    {
        if (m_parser != null)
        {
            m_parser.Dispose();
            m_parser = null;
        }
    }

    public bool TryConsume(params TokenType[] types)
    {
        return m_parser.MatchesAny(types);
    }

    public bool MoveNext()
    {
        while (m_parser.MoveNext())
        {
            if (Current.Kind != TokenType.Invalid)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Throws InvalidOperationException when no valid token remains, where MoveNext would return
    /// false.
    /// </summary>
    public Token Next()
    {
        if (!MoveNext())
        {
            throw new InvalidOperationException(Strings.StringsCannotReadFurtherCharactersOnStream);
        }
        return Current;
    }

    public void Reset()
    {
        m_parser.Reset();
    }

    public Token Current
    {
        get { return m_parser.GetCurrentToken(); }
    }

    object IEnumerator.Current
    {
        get { return Current; }
    }

    public IEnumerator<Token> GetEnumerator()
    {
        return this;
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
