/*
 * White-space collapse modes; Collapse is 0, so the default value is Collapse.
 */
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum TextSpaceCollapse : int
    {
        Collapse,
        Preserve,
        PreserveBreaks,
    }
}
