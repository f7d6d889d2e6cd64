/*
 * Builds and caches one compiled Regex for each pair of token type and position. GetRegex reads
 * the pattern and options for a token type from the table returned by qxb(). For ExactlyStarts it
 * puts a fixed prefix in front of the pattern. It stores the result under a CacheKey, so later
 * calls return the same Regex instance. PatternInfo holds a pattern together with its options, and
 * CacheKey gives the dictionary value equality over the pair.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using LanvoDex.General.Paper.Css.Parser;

internal static partial class CssTokenRegistry
{
    public static System.Text.RegularExpressions.Regex GetRegex(LanvoDex.General.Paper.Css.Parser.TokenType tokenType, CssTokenRegistry.Position position)
    {
        string text;
        System.Text.RegularExpressions.Regex regex;
        CssTokenRegistry.PatternInfo patternInfo;
        var key = new CssTokenRegistry.CacheKey(tokenType, position);
        // A missing key is built once; every call then reads the instance from the cache.
        if (!regexCache.ContainsKey(key))
        {
            patternInfo = qxb()[tokenType];
            // The two positions give different patterns for the same token type, which is why
            // position is part of the key.
            if (position == Position.ExactlyStarts)
            {
                text = LanvoDex.Actions.PdfNamedAction.b("[:F(µ*$Ó*&B 󨌶麺.ϬҜF´6𥜦ʨ :(..𭐜阶>。Ӧ腜Ƚ龧Ɬ!,*.ཎ\u00196̤T翊.驀Ѣ*;.", 12) + patternInfo.GetPattern();
            }
            else
            {
                text = patternInfo.GetPattern();
            }
            regex = new Regex(text, patternInfo.GetOptions());
            regexCache.Add(key, regex);
        }
        return regexCache[key];
    }
    static CssTokenRegistry()
    {
        // The cache starts empty and fills lazily, one entry for each distinct key requested.
        regexCache = new Dictionary<CacheKey, Regex>();
    }
    internal enum Position
    {
        ExactlyStarts,
        Any
    }
    /// <summary>
    /// Supplies value equality so that separately created keys with the same pair find the same
    /// cache entry.
    /// </summary>
    private class CacheKey
    {
        private LanvoDex.General.Paper.Css.Parser.TokenType tokenType;
        private Position position;
        private int hashCode;
        public CacheKey(LanvoDex.General.Paper.Css.Parser.TokenType tokenType, Position position)
        {
            this.tokenType = tokenType;
            this.position = position;
            // Multiplication binds tighter than XOR, so this computes (37*h1) ^ (37*h2). For
            // hashes 3 and 1 that is 111 ^ 37 = 74. Equals still compares both fields, so hash
            // collisions stay harmless.
            hashCode = 37 * tokenType.GetHashCode() ^ 37 * position.GetHashCode();
        }
        public override int GetHashCode()
        {
            return hashCode;
        }
        public override bool Equals(object obj)
        {
            var other = obj as CacheKey;
            return other != null && other.tokenType == tokenType && other.position == position;
        }
    }
    private class PatternInfo
    {
        private readonly LanvoDex.General.Paper.Css.Parser.TokenType tokenType;
        private readonly string pattern;
        private readonly RegexOptions options;
        public PatternInfo(LanvoDex.General.Paper.Css.Parser.TokenType tokenType, string pattern, bool ignoreCase)
        {
            this.tokenType = tokenType;
            this.pattern = pattern;
            // Compiled is always set; IgnoreCase is added only when requested.
            RegexOptions regexOptions = RegexOptions.Compiled;
            if (ignoreCase)
            {
                regexOptions |= RegexOptions.IgnoreCase;
            }
            options = regexOptions;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public RegexOptions GetOptions()
        {
            return options;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public string GetPattern()
        {
            return pattern;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public LanvoDex.General.Paper.Css.Parser.TokenType GetTokenType()
        {
            return tokenType;
        }
        /// <summary>
        /// Equality and hashing use only the token type, so two infos with the same type but
        /// different patterns compare equal.
        /// </summary>
        public override int GetHashCode()
        {
            return GetTokenType().GetHashCode();
        }
        public override bool Equals(object obj)
        {
            var other = obj as PatternInfo;
            if (object.ReferenceEquals(null, other))
            {
                return false;
            }
            return GetHashCode() == other.GetHashCode();
        }
    }
}
