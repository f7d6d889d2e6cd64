/*
 * Eight named page sizes numbered 0 (A5) to 7 (Ledger) in list order.
 */
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum PageSize : int
    {
        A5,
        A4,
        A3,
        B5,
        B4,
        Letter,
        Legal,
        Ledger
    }
}
