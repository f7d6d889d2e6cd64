// CSS keyword set BorderCollapse, with the members its callers name (order as in BorderCollapseConverter.cs).
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum BorderCollapse
    {
        Collapse,
        Separate
    }
}
