// CSS keyword set DirectiveType, with the members its callers name (order as in StyleResolver.cs).
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum DirectiveType
    {
        Page,
        Media,
        Import
    }
}
