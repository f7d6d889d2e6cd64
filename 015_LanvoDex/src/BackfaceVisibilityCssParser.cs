using System;
using LanvoDex.General.Paper.Css;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class BackfaceVisibilityCssParser : ValueParser2<BackfaceVisibility>
{
    public override string Format(BackfaceVisibility input)
    {
        switch (input)
        {
            case BackfaceVisibility.Visible:
                return Specification.KeywordVisible;
            case BackfaceVisibility.Hidden:
                return Specification.KeywordHidden;
            default:
                break;
        }
        // Any other numeric value cast to BackfaceVisibility ends here with an ArgumentException
        // carrying Specification.EOOPS.
        throw new ArgumentException(Specification.EOOPS);
    }

    public override bool TryParse(string input, out BackfaceVisibility value)
    {
        // The input is lowercased with culture-sensitive ToLower before the exact == comparisons,
        // and a null input throws NullReferenceException.
        string key = input.ToLower();
        if (key == Specification.KeywordVisible)
        {
            value = BackfaceVisibility.Visible;
            return true;
        }
        if (key == Specification.KeywordHidden)
        {
            value = BackfaceVisibility.Hidden;
            return true;
        }
        // Unmatched text throws rather than returning false.
        throw new ArgumentException(Specification.EOOPS);
    }

    public override bool TryParse(Token input, out BackfaceVisibility value)
    {
        switch (input.Kind)
        {
            case TokenType.KeywordVisible:
                value = BackfaceVisibility.Visible;
                return true;
            case TokenType.KeywordHidden:
                value = BackfaceVisibility.Hidden;
                return true;
            default:
                break;
        }
        // Visible only fills the out parameter when no token matches, so the false return is the
        // only sign of a miss.
        value = BackfaceVisibility.Visible;
        return false;
    }
}
