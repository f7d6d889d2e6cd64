internal class DirectionCodec : ValueCodec<LanvoDex.General.Paper.Css.Model.Direction>
{
    /// <summary>
    /// Returns a string that represents a specific Direction object.
    /// </summary>
    /// <param name="value">A Direction object to format.</param>
    /// <returns>A string that represents a specific Direction object.</returns>
    public override string Format(LanvoDex.General.Paper.Css.Model.Direction value)
    {
        switch (value)
        {
            case LanvoDex.General.Paper.Css.Model.Direction.Ltr:
                return "Ltr";
            case LanvoDex.General.Paper.Css.Model.Direction.Rtl:
                return "Rtl";
        }

        throw new System.ArgumentException("Invalid direction.");
    }

    /// <summary>
    /// Detect is the string represents a <see cref="LanvoDex.General.Paper.Css.Model.Direction"/> object and out the object.
    /// </summary>
    /// <param name="value">Text to parse.</param>
    /// <param name="result">Out the <see cref="LanvoDex.General.Paper.Css.Model.Direction"/> parsed.</param>
    /// <returns>Is the text represents a <see cref="LanvoDex.General.Paper.Css.Model.Direction"/> object</returns>
    public override bool TryParse(string value, out LanvoDex.General.Paper.Css.Model.Direction result)
    {
        switch (value.ToLower())
        {
            case "ltr":
                result = LanvoDex.General.Paper.Css.Model.Direction.Ltr;
                return true;
            case "rtl":
                result = LanvoDex.General.Paper.Css.Model.Direction.Rtl;
                return true;
        }

        throw new System.ArgumentException("");
    }

    /// <summary>
    /// Detect is the token represents a <see cref="LanvoDex.General.Paper.Css.Model.Direction"/> object and out the object.
    /// </summary>
    /// <param name="token">Token to parse.</param>
    /// <param name="result">Out the <see cref="LanvoDex.General.Paper.Css.Model.Direction"/> parsed.</param>
    /// <returns>Is the token represents a <see cref="LanvoDex.General.Paper.Css.Model.Direction"/> object</returns>
    public override bool TryParseToken(TokenReader token, out LanvoDex.General.Paper.Css.Model.Direction result)
    {
        switch (token.GetTokenType())
        {
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLtr:
                result = LanvoDex.General.Paper.Css.Model.Direction.Ltr;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordRtl:
                result = LanvoDex.General.Paper.Css.Model.Direction.Rtl;
                return true;
        }
        result = LanvoDex.General.Paper.Css.Model.Direction.Ltr;
        return false;
    }
}
