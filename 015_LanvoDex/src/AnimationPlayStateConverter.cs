/// <summary>
/// Converts AnimationPlayState between its two members, Running and Paused, and their text or token
/// forms. Format picks a string for each member, TryParse(Token) maps the two keyword kinds, and
/// TryParse(string) compares lowered text against strings from PdfNamedAction.b.
/// </summary>
internal class AnimationPlayStateConverter : ValueParser2<LanvoDex.General.Paper.Css.Model.AnimationPlayState>
{
    public override string Format(LanvoDex.General.Paper.Css.Model.AnimationPlayState value)
    {
        switch (value)
        {
        case LanvoDex.General.Paper.Css.Model.AnimationPlayState.Running:
            return LanvoDex.Actions.PdfNamedAction.b("", 19);
        case LanvoDex.General.Paper.Css.Model.AnimationPlayState.Paused:
            return LanvoDex.Actions.PdfNamedAction.b("", 19);
        }

        throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 19));
    }

    public override bool TryParse(Token token, out LanvoDex.General.Paper.Css.Model.AnimationPlayState result)
    {
        switch (token.Kind)
        {
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordRunning:
            result = LanvoDex.General.Paper.Css.Model.AnimationPlayState.Running;
            return true;
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordPaused:
            result = LanvoDex.General.Paper.Css.Model.AnimationPlayState.Paused;
            return true;
        }

        // For an unknown token kind, result is set to Running alongside the false return.
        result = LanvoDex.General.Paper.Css.Model.AnimationPlayState.Running;
        return false;
    }

    public override bool TryParse(string text, out LanvoDex.General.Paper.Css.Model.AnimationPlayState result)
    {
        string lower;
        // Lowering makes the match case-insensitive, and a null text throws from ToLower. The
        // comparisons run in order, so the first equal string decides the result.
        if ((lower = text.ToLower()) != null)
        {
            if (lower == LanvoDex.Actions.PdfNamedAction.b("", 4))
            {
                result = LanvoDex.General.Paper.Css.Model.AnimationPlayState.Running;
                return true;
            }

            if (lower == LanvoDex.Actions.PdfNamedAction.b("", 4))
            {
                result = LanvoDex.General.Paper.Css.Model.AnimationPlayState.Paused;
                return true;
            }
        }

        // Text that matches neither string throws ArgumentException, so this overload never
        // returns false.
        throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 4));
    }
}
