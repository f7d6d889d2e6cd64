// CSS keyword set FlexWrap, with the members its callers name (order as in FlexWrapConverter.2.cs).
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum FlexWrap
    {
        Nowrap,
        Wrap,
        WrapReverse
    }
}
