/*
 * Word-break rules: Normal (0), BreakAll (1) and KeepAll (2).
 */
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum WordBreak : int
    {
        Normal,
        BreakAll,
        KeepAll
    }
}
