/*
 * Item kinds numbered 0 to 14 in declared order; Average is 0 and therefore the default.
 */
namespace MellaRio
{
    public enum PivotItemType
    {
        Average,
        Blank,
        Count,
        CountA,
        Data,
        Default,
        GrandTotal,
        Max,
        Min,
        Product,
        StdDev,
        StdDevP,
        Sum,
        Var,
        VarP
    }
}
