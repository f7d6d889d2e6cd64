using System;
using System.Linq;
using System.Text;
using TokenType = LanvoDex.General.Paper.Css.Parser.TokenType;

/// 
/// Represents an quotes Declaration
/// More details can be found <a href="http://www.w3.org/TR/css3-content/#quotes">here</a>
/// 
internal class StringKeywordValue : DeclarationBase
{
    private bool isNone;

    private string stringValue;

    private bool isNormal;

    /// 
    /// Returns whether value is none
    /// 
    public bool IsNone()
    {
        return isNone;
    }

    /// 
    /// Returns the value if set
    /// Only returns any value if none is false and normal is false
    /// 
    public string GetStringValue()
    {
        return stringValue;
    }

    /// 
    /// Returns whether value is normal
    /// 
    public bool IsNormal()
    {
        return isNormal;
    }

    /// 
    /// Only for internal use
    /// 
    private StringKeywordValue()
        : base(CssTokenReader.Empty())
    {
    }

    /// 
    /// Creates a new quotes declaration out of the given token
    /// If the token is neither a string nor none or normal an exception will be thrown
    /// 
    /// <param name="token">The token to convert into a declaration</param>
    /// 
    internal StringKeywordValue(CssTokenReader token)
        : base(token)
    {
        switch (token.GetTokenType())
        {
            case TokenType.String:
                stringValue = token.GetText().Trim('\'', '"');
                break;
            case TokenType.KeywordNone:
                isNone = true;
                break;
            case TokenType.KeywordNormal:
                isNormal = true;
                break;
            default:
                throw new UrlParseException(token);
        }
    }

    protected override string Serialize()
    {
        StringBuilder builder = new StringBuilder();
        if (IsNone()) builder.Append("none");
        else if (IsNormal()) builder.Append("normal");
        else builder.AppendFormat("\"{0}\"", stringValue);
        return builder.ToString();
    }

    internal static StringKeywordValue CreateNone()
    {
        return new StringKeywordValue { isNone = true };
    }

    internal static StringKeywordValue CreateNormal()
    {
        return new StringKeywordValue { isNormal = true };
    }

    internal static StringKeywordValue CreateEmptyString()
    {
        return new StringKeywordValue { isNone = false, stringValue = "" };
    }
}
