// CSS keyword set CSSTextAlign, with the members its callers name (order as in TextAlignConverter.3.cs).
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum CSSTextAlign
    {
        HTb,
        VLr,
        VRl
    }
}
