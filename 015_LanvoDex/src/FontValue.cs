/// <summary>
/// Font value that is either the none keyword, the normal keyword or a string, built from a token
/// or through the Create factories and rendered back as CSS text.
/// </summary>
internal class FontValue : CssValueNode
{
    private bool isNone;
    private string stringValue;
    private bool isNormal;

    /// <summary>
    /// Used by the factories, which set the flags directly on a node holding an empty token.
    /// </summary>
    private FontValue() : base(CssToken.CreateEmpty()) {}

    internal FontValue(CssToken token) : base(token)
       {
        switch(token.Type())
           {
        case LanvoDex.General.Paper.Css.Parser.TokenType.String:
            // Trim strips any run of leading and trailing single or double quotes, so "'Arial'"
            // and 'Arial' both store Arial.
            stringValue = token.Value().Trim(new[]{'\'', '"'});
            break;
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNormal:
            isNormal = true;
            break;
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone:
            isNone = true;
            break;
        default:
            throw new CssUnexpectedTokenException(token);
           }
    }

    [System.Runtime.CompilerServices.SpecialName]
    protected override string RenderText()
    {
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        // none takes precedence over normal, and anything else is written as a single-quoted
        // string, so a value from CreateString renders as ''.
        if(IsNone())
           { builder.Append("none"); }
        else if(IsNormal())
           { builder.Append("normal"); }
        else
           { builder.AppendFormat("'{0}'", stringValue); }
        return builder.ToString();
    }

    internal static FontValue CreateNone()
           {
        FontValue value = new FontValue();
        value.isNone = true;
        return value;
    }

    internal static FontValue CreateNormal()
           {
        FontValue value = new FontValue();
        value.isNormal = true;
        return value;
    }

    internal static FontValue CreateString()
           {
        FontValue value = new FontValue();
        value.isNone = false;
        value.stringValue = "";
        return value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsNone()
    {
        return isNone;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string StringValue()
    {
        return stringValue;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsNormal()
    {
        return isNormal;
    }
}
