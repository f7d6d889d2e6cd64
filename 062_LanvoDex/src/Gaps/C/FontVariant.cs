// CSS keyword set FontVariant, with the members its callers name (order as in FontVariantConverter.cs).
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum FontVariant
    {
        Normal,
        SmallCaps
    }
}
