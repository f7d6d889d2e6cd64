/// <summary>
/// Converts TextCombineMode values to and from strings and CSS tokens for the four members
/// Compress, UseGlyphs, NoCompress and Auto. ToCssString returns the member's name as written and
/// throws ArgumentException for any other value. The string TryParse lowercases its input before
/// the switch and throws ArgumentException, instead of returning false, when no case matches. The
/// token TryParse maps the four keyword token types to their members; for any other token type it
/// sets value to Auto and returns false, so callers must check the result before using value.
/// </summary>
internal class TextCombineModeConverter : EnumConverter<LanvoDex.General.Paper.Css.Model.TextCombineMode>
{
    public override string ToCssString(LanvoDex.General.Paper.Css.Model.TextCombineMode value)
    {
        switch (value)
        {
            case LanvoDex.General.Paper.Css.Model.TextCombineMode.Compress:
                return "Compress";
            case LanvoDex.General.Paper.Css.Model.TextCombineMode.UseGlyphs:
                return "UseGlyphs";
            case LanvoDex.General.Paper.Css.Model.TextCombineMode.NoCompress:
                return "NoCompress";
            case LanvoDex.General.Paper.Css.Model.TextCombineMode.Auto:
                return "Auto";
            default:
                throw new System.ArgumentException("Auto");
        }
    }

    public override bool TryParse(string item, out LanvoDex.General.Paper.Css.Model.TextCombineMode value)
    {
        switch (item.ToLower())
        {
            case "Compress":
                value = LanvoDex.General.Paper.Css.Model.TextCombineMode.Compress;
                return true;
            case "UseGlyphs":
                value = LanvoDex.General.Paper.Css.Model.TextCombineMode.UseGlyphs;
                return true;
            case "NoCompress":
                value = LanvoDex.General.Paper.Css.Model.TextCombineMode.NoCompress;
                return true;
            case "Auto":
                value = LanvoDex.General.Paper.Css.Model.TextCombineMode.Auto;
                return true;
            default:
                throw new System.ArgumentException("Auto");
        }
    }

    public override bool TryParse(CssToken item, out LanvoDex.General.Paper.Css.Model.TextCombineMode value)
    {
        switch (item.Type())
        {
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordCompress:
                value = LanvoDex.General.Paper.Css.Model.TextCombineMode.Compress;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordUseGlyphs:
                value = LanvoDex.General.Paper.Css.Model.TextCombineMode.UseGlyphs;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNoCompress:
                value = LanvoDex.General.Paper.Css.Model.TextCombineMode.NoCompress;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAuto:
                value = LanvoDex.General.Paper.Css.Model.TextCombineMode.Auto;
                return true;
            default:
                value = LanvoDex.General.Paper.Css.Model.TextCombineMode.Auto;
                return false;
        }
    }
}
