// CSS keyword set BoxSizing, with the members its callers name (order as in BoxSizingConverter.3.cs).
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum BoxSizing
    {
        ContentBox,
        PaddingBox,
        BorderBox
    }
}
