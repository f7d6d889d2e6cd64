/*
 * Word-wrap choices: Normal is 0 and the default, BreakWord is 1.
 */
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum WordWrap : int
    {
        Normal,
        BreakWord
    }
}
