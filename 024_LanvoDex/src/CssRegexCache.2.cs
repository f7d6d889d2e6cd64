internal static partial class CssRegexCache
{
    /// <summary>
    /// Builds the regex for a token type and position on first request and stores it under that
    /// pair, so later calls with the same pair return the same Regex instance.
    /// </summary>
    public static System.Text.RegularExpressions.Regex GetRegex(LanvoDex.General.Paper.Css.Parser.TokenType type, Position position)
    {
        var key = new CacheKey(type, position);

        if (!regexCache.ContainsKey(key))
        {
            var info = GetPatterns()[type];
            string pattern;

            switch (position)
            {
                case Position.ExactlyStarts:
                    // For ExactlyStarts, the result of PdfNamedAction.b is put in front of the
                    // stored pattern; every other position uses the stored pattern unchanged.
                    pattern = LanvoDex.Actions.PdfNamedAction.b("", 16) + info.Pattern;
                    break;
                default:
                    pattern = info.Pattern;
                    break;
            }

            // The regex takes its options from the same pattern entry as its text.
            var regex = new System.Text.RegularExpressions.Regex(pattern, info.Options);
            regexCache.Add(key, regex);
        }

        return regexCache[key];
    }

    internal enum Position
    {
        ExactlyStarts,
        Any
    }

    /// <summary>
    /// Creates the shared cache once, before any GetRegex call can read or add to it.
    /// </summary>
    static CssRegexCache()
    {
        regexCache = new System.Collections.Generic.Dictionary<CacheKey, System.Text.RegularExpressions.Regex>();
    }

    /// <summary>
    /// Dictionary key for one token type and position pair; two keys are equal only when both
    /// fields match.
    /// </summary>
    private class CacheKey
    {
        private LanvoDex.General.Paper.Css.Parser.TokenType token;
        private Position position;
        private int hashCode;

        public CacheKey(LanvoDex.General.Paper.Css.Parser.TokenType type, Position position)
        {
            token = type;
            this.position = position;
            // Multiplication binds tighter than XOR, so this is (37 * tokenHash) ^ (37 *
            // positionHash), computed once because both fields never change after construction.
            hashCode = 37 * type.GetHashCode() ^ 37 * position.GetHashCode();
        }

        public override int GetHashCode()
        {
            return hashCode;
        }

        public override bool Equals(object obj)
        {
            var other = obj as CacheKey;

            if (object.ReferenceEquals(null, other))
            {
                return false;
            }

            // Compares the same two fields the hash is built from, so keys that are equal always
            // have equal hashes.
            return token == other.token && position == other.position;
        }
    }

    /// <summary>
    /// Holds a token type, a pattern and its options; the options always include Compiled, and
    /// IgnoreCase is added only when the constructor is asked for case-insensitive matching.
    /// </summary>
    private class RegexKey
    {
        private readonly LanvoDex.General.Paper.Css.Parser.TokenType token;
        private readonly string pattern;
        private readonly System.Text.RegularExpressions.RegexOptions options;

        public RegexKey(LanvoDex.General.Paper.Css.Parser.TokenType type, string pattern, bool isCaseInsensitive)
        {
            this.token = type;
            this.pattern = pattern;
            var options = System.Text.RegularExpressions.RegexOptions.Compiled;

            if (isCaseInsensitive)
            {
                options |= System.Text.RegularExpressions.RegexOptions.IgnoreCase;
            }

            this.options = options;
        }

        public System.Text.RegularExpressions.RegexOptions Options
        {
            get { return options; }
        }

        public string Pattern
        {
            get { return pattern; }
        }

        public LanvoDex.General.Paper.Css.Parser.TokenType Token
        {
            get { return token; }
        }

        /// <summary>
        /// The hash depends only on the token type, not on the pattern or options.
        /// </summary>
        public override int GetHashCode()
        {
            return Token.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            var other = obj as RegexKey;

            if (object.ReferenceEquals(null, other))
            {
                return false;
            }

            // Keys compare equal when their token-type hashes match; pattern and options take no
            // part in the comparison.
            return GetHashCode() == other.GetHashCode();
        }
    }
}
