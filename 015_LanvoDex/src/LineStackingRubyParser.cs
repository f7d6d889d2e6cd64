/*
 * Converts line-stacking-ruby between its enum values ExcludeRuby and IncludeRuby and their CSS
 * keywords; Format writes the keyword, and TryParse reads it either from a token kind or from
 * text.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class LineStackingRubyParser : ValueParser2<LineStackingRuby>
{
    /// <summary>
    /// Throws ArgumentException for any value other than the two known ones.
    /// </summary>
    public override string Format(LineStackingRuby ruby)
    {
        switch (ruby)
        {
            case LineStackingRuby.ExcludeRuby:
                return "exclude-ruby";
            case LineStackingRuby.IncludeRuby:
                return "include-ruby";
            default:
                throw new System.ArgumentException();
        }
    }
    /// <summary>
    /// A token of any other kind gives false, with value set to ExcludeRuby; that value is not a
    /// parsed result.
    /// </summary>
    public override bool TryParse(Token key, out LineStackingRuby value)
    {
        var kind = key.Kind;
        switch (kind)
        {
            case TokenType.KeywordExcludeRuby:
                value = LineStackingRuby.ExcludeRuby;
                return true;
            case TokenType.KeywordIncludeRuby:
                value = LineStackingRuby.IncludeRuby;
                return true;
            default:
                value = LineStackingRuby.ExcludeRuby;
                return false;
        }

    }

    public override bool TryParse(string key, out LineStackingRuby value)
    {
        // The input is lower-cased first, so "INCLUDE-RUBY" maps to IncludeRuby.
        switch (key.ToLower())
        {
            case "exclude-ruby":
                value = LineStackingRuby.ExcludeRuby;
                return true;
            case "include-ruby":
                value = LineStackingRuby.IncludeRuby;
                return true;
            default:
                throw new System.ArgumentException();
        }
    }
}
