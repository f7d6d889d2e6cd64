// CSS keyword set LineStackingRuby, with the members its callers name (order as in LineStackingRubyParser.cs).
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum LineStackingRuby
    {
        ExcludeRuby,
        IncludeRuby
    }
}
