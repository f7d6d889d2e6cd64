// CSS keyword set AttachmentType, with the members its callers name (order as in AttachmentTypeConverter.cs).
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum AttachmentType
    {
        Fixed,
        Scroll
    }
}
