/*
 * Justification methods, Auto (0) through Kashida (6).
 */
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum TextJustify : int
    {
        Auto,
        None,
        InterWord,
        InterIdeograph,
        InterCluster,
        Distribute,
        Kashida
    }
}
