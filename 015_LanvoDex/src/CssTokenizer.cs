using System.Collections.Generic;
using System.Text.RegularExpressions;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// This class implements an interface similar to an Iterator to provide line and
/// column position of each token for error reporting.
/// </summary>
internal partial class CssTokenizer : IEnumerator<Token>
{
    private StyleSource source;
    private IList<TokenPattern> matchers = (IList<TokenPattern>) new List<TokenPattern>();
    private IEnumerator<Token> enumerator;
    private bool includeComments;
    private char[] chars;

    public CssTokenizer(string text)
        : this((StyleSource) new CustomSource(text))
    {
    }

    /// <summary>
    /// Construct from a base stylesheet. This still requires the tokens list to
    /// be set.
    /// </summary>
    public CssTokenizer(StyleSource source)
    {
        this.chars = source.Location().ToCharArray();
        this.source = source;
    }

    /// <summary>
    /// Returns the base stylesheet.
    /// </summary>
    public StyleSource GetSource()
    {
        return source;
    }

    /// <summary>
    /// Add an allowed token. Only tokens that have been added will be matched
    /// against, anything else is ignored.
    /// </summary>
    public void AddMatcher(TokenPattern pattern)
    {
        matchers.Add(pattern);
    }

    /// <summary>
    /// Remove an allowed token.
    /// </summary>
    public void RemoveMatcher(TokenPattern pattern)
    {
        matchers.Remove(pattern);
    }

    /// <summary>
    /// Returns whether a token pattern of the given type has been added.
    /// </summary>
    public bool ContainsType(TokenType tokenType)
    {
        foreach (TokenPattern pattern in (IEnumerable<TokenPattern>) this.matchers)
        {
            if (pattern.Kind == tokenType)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Add an list of allowed tokens. Only tokens that have been added will
    /// be matched against, anything else is ignored.
    /// </summary>
    public void SetMatchers(IList<TokenPattern> patterns)
    {
        if (this.matchers.Count != 0)
        {
            foreach (TokenPattern pattern in (IEnumerable<TokenPattern>) patterns)
                this.matchers.Add(pattern);
        }
        else
            this.matchers = (IList<TokenPattern>) new List<TokenPattern>((IEnumerable<TokenPattern>) patterns);
    }

    /// <summary>
    /// Remove all allowed tokens.
    /// </summary>
    public void ClearMatchers()
    {
        this.matchers.Clear();
    }

    public void SetIncludeComments(bool value)
    {
        includeComments = value;
    }

    public bool GetIncludeComments()
    {
        return includeComments;
    }

    private IEnumerator<Token> GetTokenEnumerator()
    {
        if (this.enumerator == null)
        {
            this.enumerator = (IEnumerator<Token>) new CssTokenizer.RegexTokenEnumerator(this);
        }
        return this.enumerator;
    }

    /// <summary>
    /// Move to the next token in the stream if any.
    /// </summary>
    /// <returns>true if a further token was read, otherwise false.</returns>
    public bool MoveNext()
    {
        return this.MoveNextToken(false);
    }

    /// <summary>
    /// Move to the next token in the stream if any.
    /// </summary>
    /// <param name="skipWhitespace">when true, whitespace and comment tokens are skipped</param>
    /// <returns>true if a further token was read, otherwise false.</returns>
    public bool MoveNextToken(bool skipWhitespace)
    {
        while (this.GetTokenEnumerator().MoveNext())
        {
            if (!skipWhitespace)
                return true;
            switch (this.CurrentToken().Kind)
            {
                case TokenType.Comment:
                    continue;
                case TokenType.BadComment:
                    continue;
                case TokenType.S:
                    continue;
                default:
                    return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Advances through the stream until a token of one of the specified
    /// TokenTypes is found.
    /// </summary>
    public bool MatchesAny(params TokenType[] tokenTypes)
    {
        IList<TokenType> tokenTypeList = (IList<TokenType>) new List<TokenType>((IEnumerable<TokenType>) tokenTypes);
        while (this.MoveNext())
        {
            if (tokenTypeList.Contains(this.CurrentToken().Kind))
                return true;
        }
        return false;
    }

    /// <summary>
    /// Resets the iterator. Nulls the iterator so next iteration will 
    /// start from first token.
    /// </summary>
    public void Reset()
    {
        this.enumerator = (IEnumerator<Token>) null;
    }

    /// <summary>
    /// Gets the current element in the collection.
    /// </summary>
    /// <returns>The current element in the collection.</returns>
    Token IEnumerator<Token>.Current => this.GetTokenEnumerator().Current;

    object System.Collections.IEnumerator.Current => (object) this.CurrentToken();

    /// <summary>
    /// Performs application-defined tasks associated with freeing, 
    /// releasing, or resetting unmanaged resources.
    /// </summary>
    public void Dispose()
    {
        if (this.enumerator != null)
        {
            this.enumerator.Dispose();
        }
        this.enumerator = (IEnumerator<Token>) null;
    }

    private partial class RegexTokenEnumerator : IEnumerator<Token>
    {
        private static readonly Regex lineBreakPattern;
        private int position;
        private int line = 1;
        private int column;
        private string text;
        private char[] chars;
        private CssTokenizer owner;
        private Token current;
        private int limitStart;

        public RegexTokenEnumerator(CssTokenizer owner)
        {
            this.owner = owner;
            this.text = owner.source.Location();
            this.chars = owner.chars;
            if (this.chars.Length <= 200)
                return;
            this.limitStart = this.chars.Length - 200;
        }

        public bool MoveNext()
        {
            if (this.position >= this.text.Length)
                return false;
            TokenPattern bestPattern = (TokenPattern) null;
            Match bestMatch = (Match) null;
            IEnumerator<TokenPattern> enumerator = this.owner.matchers.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    TokenPattern pattern = enumerator.Current;
                    Match match;
                    if (pattern.Kind == TokenType.Comment || this.limitStart == 0 || this.limitStart <= this.position)
                        match = pattern.Expression.Match(this.text, this.position);
                    else
                        match = pattern.Expression.Match(this.text, this.position, 200);
                    if (!match.Success || match.Index != this.position)
                        continue;
                    if (bestMatch == null)
                    {
                        bestMatch = match;
                        bestPattern = pattern;
                        if (this.owner.includeComments)
                            break;
                    }
                    else if (match.Length > bestMatch.Length)
                    {
                        bestMatch = match;
                        bestPattern = pattern;
                    }
                }
            }
            finally
            {
                if (enumerator != null)
                    enumerator.Dispose();
            }
            int length;
            string tokenText;
            if (bestPattern != null)
            {
                length = bestMatch.Length;
                tokenText = new string(this.chars, this.position, length);
                this.current = new Token(tokenText, bestPattern.Kind, new SourceLocation(this.owner.source, this.position, this.line, this.column));
            }
            else
            {
                Match identMatch = TokenPattern.GetPattern(TokenType.Ident).Expression.Match(this.text, this.position);
                length = identMatch.Success ? identMatch.Length : 1;
                tokenText = new string(this.owner.chars, this.position, length);
                this.current = new Token(tokenText, TokenType.Invalid, new SourceLocation(this.owner.source, this.position, this.line, this.column));
            }
            Match lineBreak = RegexTokenEnumerator.lineBreakPattern.Match(tokenText);
            if (lineBreak.Success)
            {
                ++this.line;
                this.column = tokenText.Length - (lineBreak.Index + lineBreak.Length);
            }
            else
                this.column += length;
            this.position += length;
            return true;
        }

        public void Reset()
        {
            position = 0;
            line = 1;
            column = 0;
            current = (Token) null;
        }

        /// <summary>
        /// Gets the current element in the collection.
        /// </summary>
        /// <returns>The current element in the collection.</returns>
        Token IEnumerator<Token>.Current => this.current;

        object System.Collections.IEnumerator.Current => this.CurrentToken();

        /// <summary>
        /// Performs application-defined tasks associated with freeing, 
        /// releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            this.text = (string) null;
            this.current = (Token) null;
        }

        static RegexTokenEnumerator()
        {
            lineBreakPattern = new Regex(LanvoDex.Actions.PdfNamedAction.b("", 3), RegexOptions.Compiled);
        }
    }
}
