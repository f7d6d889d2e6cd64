/// <summary>
/// Converts between the Visibility enum and CSS keywords. Format maps Visible, Hidden and Collapse
/// to "visible", "hidden" and "collapse" and throws ArgumentException for any other value, so an
/// undefined enum value cannot be written out. The token overload of TryParse decides by token kind
/// alone, never by text: KeywordHidden, KeywordVisible and KeywordCollapse map to the matching
/// member, and any other kind returns false with result set to Visible, so callers must check the
/// return value rather than the result. The string overload lowercases its input with the current
/// culture and throws ArgumentException when no comparison matches.
/// </summary>
internal class VisibilityConverter : ValueParser2<LanvoDex.General.Paper.Css.Model.Visibility>
{
    public override string Format(LanvoDex.General.Paper.Css
        .Model.Visibility value)
    {
        switch (value)
        {
            case LanvoDex.General.Paper.Css.Model.Visibility.Visible:
                return "visible";
            case LanvoDex.General.Paper.Css.Model.Visibility.Hidden:
                return "hidden";
            case LanvoDex.General.Paper.Css.Model.Visibility.Collapse:
                return "collapse";
        }
        throw new System.ArgumentException("");
    }

    public override bool TryParse(string text, 
        out LanvoDex.General.Paper.Css.Model.Visibility result)
    {
        string keyword;
        if ((keyword = text.ToLower()) != null)
        {
            if (keyword == "")
            {
                result = LanvoDex.General.Paper.Css.Model.Visibility.Collapse;
                return true;
            }
            if (keyword == "")
            {
                result = LanvoDex.General.Paper.Css.Model.Visibility.Hidden;
                return true;
            }
            if (keyword == "")
            {
                result = LanvoDex.General.Paper.Css.Model.Visibility.Visible;
                return true;
            }
        }
        throw new System.ArgumentException("");
    }

    public override bool TryParse(Token token, out 
        LanvoDex.General.Paper.Css.Model.Visibility result)
    {
        switch (token.Kind)
        {
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordHidden:
            result = LanvoDex.General.Paper.Css.Model.Visibility.Hidden;
            return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordVisible:
            result = LanvoDex.General.Paper.Css.Model.Visibility.Visible;
            return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordCollapse:
            result = LanvoDex.General.Paper.Css.Model.Visibility.Collapse;
            return true;
            default:
            result = LanvoDex.General.Paper.Css.Model.Visibility.Visible;
            return false;
        }
    }

    public VisibilityConverter() { }
}
