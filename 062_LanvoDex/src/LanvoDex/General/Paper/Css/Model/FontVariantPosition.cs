// CSS keyword set FontVariantPosition, with the members its callers name (order as in PrivateImplementationDetails.cs).
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum FontVariantPosition
    {
        Normal,
        Sub,
        Super,
        Initial
    }
}
