/*
 * Page order 0 and 1; OrderType uses 1 and 2 for the same names, so casts do not match.
 */
namespace MellaRio
{
    public enum PagesOrderType
    {
        DownThenOver,
        OverThenDown
    }
}
