/*
 * Builds and caches Regex objects per token type and match position. GetRegex looks up a CacheKey
 * of the two in the kas dictionary. On a miss it takes the PatternInfo for the token type from
 * GetPatterns, compiles a Regex with that pattern and its options, and stores it. Each pair is
 * therefore built once, and later calls return the same Regex object.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;
using System.Text.RegularExpressions;

internal static partial class CssRegexCache
{
    public static Regex GetRegex(TokenType tokenType, Position position)
    {
        PatternInfo info;
        var key = new CacheKey(tokenType, position);
        if (!kas.ContainsKey(key))
        {
            info = GetPatterns()[tokenType];
            string pattern;
            switch (position)
            {
                case Position.ExactlyStarts:
                    pattern = "" + info.Pattern();
                    break;
                default:
                    pattern = info.Pattern();
                    break;
            }
            var regex = new Regex(pattern, info.Options());
            kas.Add(key, regex);
        }
        
        return kas[key];
    }

    /// <summary>
    /// The static constructor creates the empty cache before any GetRegex call can read it.
    /// </summary>
    static CssRegexCache()
    {
        
        kas = new Dictionary<CacheKey, Regex>();
    }
    
    #region Inner classes

    internal enum Position
    {
        ExactlyStarts,
        Any
    }

    #region Nested type: CacheKey

    /// <summary>
    /// Cache key pairing a token type with a Position; its hash is computed once in the constructor
    /// and never changes.
    /// </summary>
    private class CacheKey 
    {
        private TokenType tokenType;
        private Position position;
        private readonly int hash;
        
        public CacheKey(TokenType tokenType, Position position)
        {
            this.tokenType = tokenType;
            this.position = position;
            // Both parts are multiplied by 37 and XORed; for example, a type hash of 2 and a
            // position hash of 1 give 74 ^ 37 = 111. Equals still compares both fields, so keys
            // whose hashes collide stay distinct.
            hash = ((37*tokenType.GetHashCode()) ^ (37 * position.GetHashCode()));
        }
        
        public int GetHashCode2()
        {
            
            return hash;
        }

        public override int GetHashCode()
        {
            return GetHashCode2();
        }

        public override bool Equals(object obj)
        {
            var other = obj as CacheKey;
            return other != null && other.tokenType == tokenType && other.position == position;
        }
    }

    #endregion

    #region Nested type: PatternInfo

    private class PatternInfo 
    {
        private readonly TokenType kind;
        private readonly string pattern;
        private readonly RegexOptions options;
        
        public PatternInfo(TokenType kind, string pattern, bool ignoreCase)
        {
            this.kind = kind;
            this.pattern = pattern;
            // Compiled is always set, and IgnoreCase is added only when ignoreCase is true.
            var regexOptions = RegexOptions.Compiled;
            if (ignoreCase)
            {
                regexOptions |= (RegexOptions.IgnoreCase);
            }
            
            options = regexOptions;
        }


        public RegexOptions Options()
        {
            
            return options;
        }
        
        public string Pattern()
        {
            
            return pattern;
        }
        
        public TokenType Kind()
        {
            
            return kind;
        }

        public int GetHashCode3()
        {
            
            return Kind().GetHashCode();
        }

        public override int GetHashCode()
        {
            return GetHashCode3();
        }
        
        public override bool Equals(object obj)
        {
            var other = (obj as PatternInfo);
            if (null == ((object) other))
            {
                
                return false;
            }
            
            // Equality reduces to the hash of Kind, so pattern and options play no part in it.
            return (GetHashCode() == other.GetHashCode());
        }
    }

    #endregion

    #endregion
}
