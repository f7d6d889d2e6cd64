// CSS keyword set BorderWidth, with the members its callers name (order as in BorderWidthConverter.cs).
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum BorderWidth
    {
        Thin,
        Medium,
        Thick
    }
}
