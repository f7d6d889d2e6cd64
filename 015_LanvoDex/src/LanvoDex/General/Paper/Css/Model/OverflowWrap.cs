/*
 * Two overflow-wrap choices: Normal is 0 and BreakWord is 1.
 */
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum OverflowWrap : int
    {
        Normal,
        BreakWord
    }
}
