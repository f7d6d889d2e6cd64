/*
 * Page field order, DownThenOver 0 and OverThenDown 1, the same numbers as PagesOrderType.
 */
namespace MellaRio
{
    public enum PivotPageAreaFieldsOrderType
    {
        DownThenOver,
        OverThenDown
    }
}
