/*
 * Line styles with implicit values: Drop 0, HiLow 1, Series 2.
 */
namespace MellaRio
{
    public enum DropLineStyleType
    {
        Drop,
        HiLow,
        Series
    }
}
