/// <summary>
/// Converts AnimationPlayState between its enum value and CSS text for its two states, Running and
/// Paused. ToCssString returns a string from PdfNamedAction.b for each state, and TryParseToken
/// matches a keyword token read through the reader. TryParse compares lower-cased text directly
/// against two strings, with no lookup table.
/// </summary>
internal class AnimationPlayStateConverter : LanvoDex.General.Paper.Css.sprឿ<LanvoDex.General.Paper.Css.Model.AnimationPlayState>
{
    public override string ToCssString(LanvoDex.General.Paper.Css.Model.AnimationPlayState value)
    {
        int seed = 2;
        switch (value)
        {
            case LanvoDex.General.Paper.Css.Model.AnimationPlayState.Running:
                return LanvoDex.Actions.PdfNamedAction.b("", seed);

            case LanvoDex.General.Paper.Css.Model.AnimationPlayState.Paused:
                return LanvoDex.Actions.PdfNamedAction.b("", seed);
        }
        // Only a value other than Running or Paused, such as a number cast to the enum, reaches
        // this throw.
        throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", seed));
    }

    public override bool TryParseToken(LanvoDex.General.Paper.Css.TokenReader reader, out LanvoDex.General.Paper.Css.Model.AnimationPlayState result)
    {
        LanvoDex.General.Paper.Css.Parser.TokenType token = reader.ᜅ();
        switch (token)
        {
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordRunning:
                result = LanvoDex.General.Paper.Css.Model.AnimationPlayState.Running;
                return true;

            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordPaused:
                result = LanvoDex.General.Paper.Css.Model.AnimationPlayState.Paused;
                return true;
        }
        // A token matching neither keyword leaves Running in the out value with a false result, so
        // result is meaningful only when true is returned.
        result = LanvoDex.General.Paper.Css.Model.AnimationPlayState.Running;
        return false;
    }

    public override bool TryParse(string value, out LanvoDex.General.Paper.Css.Model.AnimationPlayState result)
    {
        int seed = 10;
        string text = value.ToLower();
        if (text != null)
        {
            // Running is compared first and Paused second, and text matching neither falls through
            // to the exception below.
            if (text == LanvoDex.Actions.PdfNamedAction.b("", seed))
            {
                result = LanvoDex.General.Paper.Css.Model.AnimationPlayState.Running;
                return true;
            }
            if (text == LanvoDex.Actions.PdfNamedAction.b("", seed))
            {
                result = LanvoDex.General.Paper.Css.Model.AnimationPlayState.Paused;
                return true;
            }
        }
        throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", seed));
    }
}
