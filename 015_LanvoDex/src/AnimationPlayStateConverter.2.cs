/// <summary>
/// Provides functionality to read AnimationPlayState enumeration values from a string or from a CSS token stream.
/// </summary>
internal class AnimationPlayStateConverter : KeywordConverter<LanvoDex.General.Paper.Css.Model.AnimationPlayState>
{
    /// <summary>
    /// Returns the string representation of a AnimationPlayState enumeration value.
    /// </summary>
    public override string ToCssString(LanvoDex.General.Paper.Css.Model.AnimationPlayState value)
    {
        switch (value)
        {
            case LanvoDex.General.Paper.Css.Model.AnimationPlayState.Running:
                return "running";
            case LanvoDex.General.Paper.Css.Model.AnimationPlayState.Paused:
                return "paused";
            default:
                throw new System.ArgumentException("Error converting value {0} to string.");
        }
    }

    /// <summary>
    /// Converts the input string into a AnimationPlayState value. An ArgumentException is thrown
    /// if the string is not a recognized keyword.
    /// </summary>
    public override bool TryParse(string text, out LanvoDex.General.Paper.Css.Model.AnimationPlayState value)
    {
        switch (text.ToLower())
        {
            case "running":
                value = LanvoDex.General.Paper.Css.Model.AnimationPlayState.Running;
                return true;

            case "paused":
                value = LanvoDex.General.Paper.Css.Model.AnimationPlayState.Paused;
                return true;

            default: throw new System.ArgumentException("Unrecognized keyword: {0}");
        }
    }

    /// <summary>
    /// Initializes a AnimationPlayState value from a Css token. If the token cannot be converted into a AnimationPlayState value
    /// then the return value is False and the parameter value returns the TypeDefault value for the AnimationPlayState type.
    /// </summary>
    public override bool TryParseToken(TokenReader reader, out LanvoDex.General.Paper.Css.Model.AnimationPlayState value)
    {
        switch (reader.GetTokenType())
        {
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordRunning:
                value = LanvoDex.General.Paper.Css.Model.AnimationPlayState.Running;
                return true;

            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordPaused:
                value = LanvoDex.General.Paper.Css.Model.AnimationPlayState.Paused;
                return true;
            default:
                value = LanvoDex.General.Paper.Css.Model.AnimationPlayState.Running;
                return false;
        }
    }
}
