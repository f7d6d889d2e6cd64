/*
 * Holds one lexed CSS token, with its raw text, type and source position, plus two forms derived
 * lazily from the raw text. Value is the raw text with hex escapes decoded. Text is the first
 * match of the registry's type pattern, decoded, with asterisks removed. Both are computed on
 * first read and cached, using regexes built once in the static constructor.
 */
using System;
using System.Linq;
using System.Threading;
using System.Text.RegularExpressions;
using System.Globalization;
using LanvoDex.General.Paper.Css.Parser;

internal partial class CssToken
{
    private string decodedValue;

    private readonly TokenType type;

    private readonly SourceRef context;

    private readonly string rawText;

    private string text;
            
    private static readonly Regex typePattern;

    private static Regex escapePattern;

    public CssToken(string value, TokenType type, SourceRef textPosition)
    {
        this.rawText = value;
        this.type = type;
        this.context = textPosition;
    }

    public string Value
    {
        get
        {
            // Computed once and cached; a null raw text leaves Value null.
            if (this.decodedValue == null && this.rawText != null)
            {
                this.decodedValue = Unescape(this.rawText);
            }
            return decodedValue;
        }
    }

    public string RawText
    {
        get
        {
            return rawText;
        }
    }

    public string Text
    {
        get
        {
            if (this.text == null && this.rawText != null)
            {
                // Match.Value is empty when the pattern finds nothing, so Text then becomes an
                // empty string rather than null.
                this.text = Unescape(typePattern.Match(rawText).Value).Replace("*", string.Empty);
            }
            return text;
        }
    }

    public TokenType Type
    {
        get
        {
            return type;
        }
    }

    public SourceRef Context
    {
        get
        {
            return context;
        }
    }

    private static string Unescape(string source)
    {
        source = escapePattern.Replace(source, new MatchEvaluator(ReplaceEscape));
        return source;
    }

    private static string ReplaceEscape(Match match)
    {
        int r;
        // Substring(1) drops the backslash, so an escape such as \41 parses as hex 41, decimal 65,
        // and becomes the single character 'A'.
        if (int.TryParse(match.Value.Substring(1), NumberStyles.HexNumber, Thread.CurrentThread.CurrentCulture, out r))
        {
            return new string((char)r, 1);
        }
        return string.Empty;
    }
            
    public override string ToString()
    {
        return string.Format("{0} {1}", rawText, context);
    }

    public static CssToken CreateEmpty()
    {
        return new CssToken(string.Empty, TokenType.Undefined, SourceRef.Empty());
    }

    static CssToken()
    {
        typePattern = CssTokenRegistry.GetRegex(TokenType.Type, CssTokenRegistry.Position.Any);
        escapePattern = new Regex(@"\\([0-9a-fA-F]{1,6})", RegexOptions.Compiled);            
    }
}
