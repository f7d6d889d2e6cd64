// CSS keyword set BackfaceVisibility, with the members its callers name (order as in BackfaceVisibilityConverter.cs).
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum BackfaceVisibility
    {
        Visible,
        Hidden
    }
}
