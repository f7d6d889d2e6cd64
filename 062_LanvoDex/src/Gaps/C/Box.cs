// CSS keyword set Box, with the members its callers name (order as in AbstractPropertyValues.cs).
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum Box
    {
        BorderBox,
        PaddingBox,
        ContentBox
    }
}
