// CSS keyword set FontStyle, with the members its callers name (order as in FontStyleConverter.2.cs).
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum FontStyle
    {
        Normal,
        Italic,
        Oblique
    }
}
