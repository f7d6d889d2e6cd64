/*
 * A CSS token keeps its raw text, kind and source location, and derives two decoded forms on
 * demand. Value unescapes the raw text. NormalizedValue first keeps only the match of the type
 * pattern, then unescapes it and removes an ignored fragment. Both are computed on first read and
 * cached, and both stay null when the raw text is null.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Threading;
using LanvoDex.General.Paper.Css.Parser;

internal partial class Token
{
    private string m_value;
    private readonly TokenType m_type;
    private readonly SourceLocation m_location;
    private readonly string m_rawValue;
    private string m_normalizedValue;
    private static readonly Regex TypeRegex;
    private static Regex InvalidRegex;

    public Token(string rawValue, TokenType type, SourceLocation location)
    {
        m_rawValue = rawValue;
        m_type = type;
        m_location = location;
    }

    public string Value
    {
        get
        {
            if (m_value == null && m_rawValue != null)
            {
                m_value = Unescape(m_rawValue);
            }
            return m_value;
        }
    }

    public string RawValue
    {
        get { return m_rawValue; }
    }

    public string NormalizedValue
    {
        get
        {
            if (m_normalizedValue == null && m_rawValue != null)
            {
                m_normalizedValue = Unescape(TypeRegex.Match(m_rawValue).Value).Replace(Strings.TokenValueIgnoredText, "");
            }
            return m_normalizedValue;
        }
    }

    public TokenType Kind
    {
        get { return m_type; }
    }

    public SourceLocation Origin
    {
        get { return m_location; }
    }

    private static string Unescape(string text)
    {
        text = InvalidRegex.Replace(text, new MatchEvaluator(DecodeEscape));
        return text;
    }

    /// <summary>
    /// Drops the match's first character and reads the rest as hexadecimal in the current thread's
    /// culture, so a rest of 41 gives code 65 and yields "A". The char cast cuts codes past 0xFFFF
    /// to 16 bits, and text that does not parse removes the escape.
    /// </summary>
    private static string DecodeEscape(Match match)
    {
        int code;
        if (int.TryParse(match.Value.Substring(1), NumberStyles.HexNumber, Thread.CurrentThread.CurrentCulture, out code))
        {
            return new string((char)code, 1);
        }
        return string.Empty;
    }

    public override string ToString()
    {
        return string.Format(Strings.CssTokenFormatString, m_rawValue, m_location);
    }

    public static Token CreateEmpty()
    {
        return new Token("", TokenType.Undefined, SourceLocation.Empty());
    }

    /// <summary>
    /// Both regexes are built once here, before any instance can unescape.
    /// </summary>
    static Token()
    {
        TypeRegex = CssTokenRegistry.GetRegex(TokenType.Type, CssTokenRegistry.Position.Any);
        InvalidRegex = new Regex(Strings.CssRegex__regex15, RegexOptions.Compiled);
    }
}
