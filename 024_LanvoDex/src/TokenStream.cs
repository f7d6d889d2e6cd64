using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Parser;
using System.Collections;
using System.Collections.Generic;

internal partial class TokenStream : IEnumerator<CssToken2>
{

    //
    // ОПИСАНИЕ:
    // <summary> The source of the content. </summary>
    private CssSource source;

    //
    // ОПИСАНИЕ:
    // <summary> The characters of the content. </summary>
    private char[] chars;

    public TokenStream(string content)
        : this((CssSource)new StringCssSource(content))
    {
    }

    public TokenStream(CssSource source)
    {
        chars = source.GetText().ToCharArray();
        this.source = source;
    }

    //
    // ОПИСАНИЕ:
    // <summary> Gets the source of the content. </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public CssSource Source()
    {
        return source;
    }

    private IList<CssToken> matchers = new List<CssToken>();
    //
    // ОПИСАНИЕ:
    // <summary> Adds an definition rule. </summary>
    // <param name="rule"> Rule description. </param>
    public void AddMatcher(CssToken rule)
    {
        matchers.Add(rule);
    }

    //
    // ОПИСАНИЕ:
    // <summary> Removes a definition rule. </summary>
    // <param name="rule"> Rule description. </param>
    public void RemoveMatcher(CssToken rule)
    {
        matchers.Remove(rule);
    }

    //
    // ОПИСАНИЕ:
    // <summary>
    // Tests if a definition rule for the given type of token is set.
    // </summary>
    // <param name="type"> The type of token. </param>
    // <returns> The that bool return. </returns>
    public bool ContainsToken(TokenType type)
    {
        bool matched = false;
        foreach (var r in matchers)
        {
            if (r.GetTokenType() == type)
            {
                matched = true;
                break;
            }
        }
        return matched;
    }

    //
    // ОПИСАНИЕ:
    // <summary> Adds a set of rules. </summary>
    // <param name="rules">
    // The set of rules; when no rules are set, they become the rule set.
    // </param>
    public void SetMatchers(IList<CssToken> rules)
    {
        if (matchers.Count == 0)
        {
            matchers = new List<CssToken>(rules);
            return;
        }
        foreach (CssToken rule in rules)
        {
            matchers.Add(rule);
        }
    }

    //
    // ОПИСАНИЕ:
    // <summary> Removes all definition rules. </summary>
    public void ClearMatchers()
    {
        matchers.Clear();
    }

    private bool skipWhitespace;
    [System.Runtime.CompilerServices.SpecialName]
    public void SkipWhitespace(bool value)
    {
        skipWhitespace = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool SkipWhitespace()
    {
        return skipWhitespace;
    }

    // ОПИСАНИЕ: Current token enumerator
    private System.Collections.Generic.IEnumerator<CssToken2> enumerator;
    [System.Runtime.CompilerServices.SpecialName]
    private System.Collections.Generic.IEnumerator<CssToken2> GetTokens()
    {
        if (enumerator == null)
        {
            enumerator = new TokenEnumerator(this);
        }
        return enumerator;
    }
    //
    // ОПИСАНИЕ:
    // <summary> Moves the next. </summary>
    // <returns> The that bool return. </returns>
    public bool MoveNext()
    {
        return Advance(false);
    }

    //
    // ОПИСАНИЕ:
    // <summary> Moves the next. </summary>
    // <param name="skip"> if set to <c>true</c> whitespace and comments are skipped. </param>
    // <returns> The that bool return. </returns>
    public bool Advance(bool skip)
    {
        while (GetTokens().MoveNext())
        {
            if (!skip)
            {
                return true;
            }

            TokenType type = CurrentToken().GetTokenType();
            if (type != TokenType.S && type != TokenType.Comment && type != TokenType.BadComment)
            {
                return true;
            }
        }
        return false;
    }

    //
    // ОПИСАНИЕ:
    // <summary>
    // Moves forward until a token of one of the specified types is reached.
    // </summary>
    // <param name="types">
    // The types of tokens to check the next tokens against.
    // </param>
    // <returns> The that bool return. </returns>
    public bool SkipUntil(params TokenType[] types)
    {
        IList<TokenType> typesList = new List<TokenType>(types);

        while (MoveNext())
        {
            if (typesList.Contains(CurrentToken().GetTokenType()))
            {
                return true;
            }
        }
        return false;
    }

    //
    // ОПИСАНИЕ:
    // <summary>
    // Resets the internal position back to the beginning (takes no
    // parameters to reset from).
    // </summary>
    public void Reset()
    {
        enumerator = null;
    }

    //
    // ОПИСАНИЕ:
    // <summary>
    // Gets the current object in the set (this will not advance
    // parsing).
    // </summary>
    // <value> The instance of the <see cref="T:Token" /> object. </value>
    CssToken2 IEnumerator<CssToken2>.Current
    {
        get
        {
            return GetTokens().Current;
        }
    }

    //
    // ОПИСАНИЕ:
    // <summary> Gets the current. </summary>
    // <value> The that object return. </value>
    object IEnumerator.Current
    {
        get
        {
            return CurrentToken();
        }
    }

    public void Dispose()
    {
        if (enumerator != null)
        {
            enumerator.Dispose();
        }
        enumerator = null;
    }

    private partial class TokenEnumerator : IEnumerator<CssToken2>
    {

        private string text;
        private char[] chars;
        //
        // ОПИСАНИЕ:
        // <summary>
        // The index of the next character to be parsed in the content.
        // </summary>
        private int position;
        //
        // ОПИСАНИЕ:
        // <summary> The current line number in the content. </summary>
        private int line = 1;
        //
        // ОПИСАНИЕ:
        // <summary>
        // Holds the offset of the end of the last new line character.
        // </summary>
        private int column;
        //
        // ОПИСАНИЕ:
        // <summary> Holds the current token. </summary>
        private CssToken2 current;
        //
        // ОПИСАНИЕ:
        // <summary>
        // The position from which rules are matched against the rest of
        // the content instead of the next 200 characters only.
        // </summary>
        private int limit;
        private TokenStream owner;
        public TokenEnumerator(TokenStream stream)
        {
            owner = stream;
            text = stream.source.GetText();
            chars = stream.chars;
            if (chars.Length > 200)
            {
                limit = chars.Length - 200;
            }
        }
        private static readonly System.Text.RegularExpressions.Regex lineBreakPattern = new System.Text.RegularExpressions.Regex(PdfNamedAction.b("", 12),
                System.Text.RegularExpressions.RegexOptions.Compiled);
        //
        // ОПИСАНИЕ:
        // <summary> Moves to the next token. </summary>
        // <returns> The that bool return. </returns>
        public bool MoveNext()
        {
            if (position >= text.Length)
            {
                return false;
            }

            CssToken currentRule = null;
            System.Text.RegularExpressions.Match currentMatch = null;
            int length;

            foreach (CssToken pair in owner.matchers)
            {
                System.Text.RegularExpressions.Match match;
                if (pair.GetTokenType() == TokenType.Comment || limit == 0 || limit <= position)
                {
                    match = pair.Pattern().Match(text, position);
                }
                else
                {
                    match = pair.Pattern().Match(text, position, 200);
                }

                if (!match.Success || match.Index - position != 0)
                {
                    continue;
                }

                if (currentMatch == null)
                {
                    currentMatch = match;
                    currentRule = pair;
                    if (owner.skipWhitespace)
                    {
                        break;
                    }
                }
                else if (match.Length > currentMatch.Length)
                {
                    currentMatch = match;
                    currentRule = pair;
                }
            }

            string content;
            if (currentRule != null)
            {
                length = currentMatch.Length;
                content = new string(chars, position, length);
                this.current = new CssToken2(content, currentRule.GetTokenType(), new SourceLocation(owner.source, position, line, column));
            }
            else
            {
                System.Text.RegularExpressions.Match identMatch = CssToken.ForType(TokenType.Ident).Pattern().Match(text, position);
                length = identMatch.Success ? identMatch.Length : 1;
                content = new string(owner.chars, position, length);
                this.current = new CssToken2(content, TokenType.Invalid, new SourceLocation(owner.source, position, line, column));
            }

            System.Text.RegularExpressions.Match lineBreak = lineBreakPattern.Match(content);
            if (lineBreak.Success)
            {
                line++;
                column = content.Length - (lineBreak.Index + lineBreak.Length);
            }
            else
            {
                column += length;
            }

            position += length;
            return true;
        }
        //
        // ОПИСАНИЕ:
        // <summary> Resets the position to the parsing start point. </summary>
        public void Reset()
        {
            this.position = 0;
            this.line = 1;
            this.column = 0;
            this.current = null;
        }
        //
        // ОПИСАНИЕ:
        // <summary> Gets the current. </summary>
        // <value> The instance of the <see cref="T:Token" /> object. </value>
        CssToken2 IEnumerator<CssToken2>.Current
        {
            get
            {
                return current;
            }
        }
        //
        // ОПИСАНИЕ:
        // <summary> Gets the current. </summary>
        // <returns> The that object return. </returns>
        object IEnumerator.Current
        {
            get
            {
                return CurrentToken();
            }
        }
        //
        // ОПИСАНИЕ:
        // <summary> Releases unmanaged and - optionally - managed resources. </summary>
        public void Dispose()
        {
            text = null;
            current = null;
        }
    }
}
