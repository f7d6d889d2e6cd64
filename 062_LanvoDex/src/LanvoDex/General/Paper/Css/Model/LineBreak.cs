// CSS keyword set LineBreak, with the members its callers name (order as in LineBreakConverter.4.cs).
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum LineBreak
    {
        Auto,
        Loose,
        Normal,
        Strict
    }
}
