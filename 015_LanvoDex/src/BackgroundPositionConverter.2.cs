/// <summary>
/// Provides functionality to read BackgroundPositionType enumeration values from a string or from a CSS token stream.
/// </summary>
internal class BackgroundPositionConverter : KeywordConverter<LanvoDex.General.Paper.Css.Model.BackgroundPositionType>
{
    /// <summary>
    /// Returns the string representation of a BackgroundPositionType enumeration value.
    /// </summary>
    public override string ToCssString(LanvoDex.General.Paper.Css.Model.BackgroundPositionType value)
    {
        switch (value)
        {
            case LanvoDex.General.Paper.Css.Model.BackgroundPositionType.Left:
                return "left";
            case LanvoDex.General.Paper.Css.Model.BackgroundPositionType.Right:
                return "right";
            case LanvoDex.General.Paper.Css.Model.BackgroundPositionType.Top:
                return "top";
            case LanvoDex.General.Paper.Css.Model.BackgroundPositionType.Bottom:
                return "bottom";
            case LanvoDex.General.Paper.Css.Model.BackgroundPositionType.Center:
                return "center";
            default:
                throw new System.ArgumentException("Error converting value {0} to string.");
        }
    }

    /// <summary>
    /// Converts the input string into a BackgroundPositionType value. An ArgumentException is thrown
    /// if the string is not a recognized keyword.
    /// </summary>
    public override bool TryParse(string text, out LanvoDex.General.Paper.Css.Model.BackgroundPositionType value)
    {
        switch (text.ToLower())
        {
            case "left": value = LanvoDex.General.Paper.Css.Model.BackgroundPositionType.Left; return true;
            case "right": value = LanvoDex.General.Paper.Css.Model.BackgroundPositionType.Right; return true;
            case "center": value = LanvoDex.General.Paper.Css.Model.BackgroundPositionType.Center; return true;
            case "top": value = LanvoDex.General.Paper.Css.Model.BackgroundPositionType.Top; return true;
            case "bottom": value = LanvoDex.General.Paper.Css.Model.BackgroundPositionType.Bottom; return true;
            default: throw new System.ArgumentException("Unrecognized keyword: {0}");
        }
    }

    /// <summary>
    /// Initializes a BackgroundPositionType value from a Css token. If the token cannot be converted into a BackgroundPositionType value
    /// then the return value is False and the parameter value returns the TypeDefault value for the BackgroundPositionType type.
    /// </summary>
    public override bool TryParseToken(TokenReader reader, out LanvoDex.General.Paper.Css.Model.BackgroundPositionType value)
    {
        switch (reader.GetTokenType())
        {
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLeft:
                value = LanvoDex.General.Paper.Css.Model.BackgroundPositionType.Left;
                return true;

            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordCenter:
                value = LanvoDex.General.Paper.Css.Model.BackgroundPositionType.Center;
                return true;

            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordRight:
                value = LanvoDex.General.Paper.Css.Model.BackgroundPositionType.Right;
                return true;

            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordTop:
                value = LanvoDex.General.Paper.Css.Model.BackgroundPositionType.Top;
                return true;

            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBottom:
                value = LanvoDex.General.Paper.Css.Model.BackgroundPositionType.Bottom;
                return true;
            default:
                value = LanvoDex.General.Paper.Css.Model.BackgroundPositionType.Left;
                return false;
        }
    }
}
