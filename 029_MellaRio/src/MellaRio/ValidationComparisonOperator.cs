// Enum held by no folder: the comparison of a data validation, by the number the DV record keeps (between is 0;
// the conditional formats' ComparisonOperatorType counts from None instead).
namespace MellaRio
{
    public enum ValidationComparisonOperator
    {
        Between = 0,
        NotBetween = 1,
        Equal = 2,
        NotEqual = 3,
        Greater = 4,
        Less = 5,
        GreaterOrEqual = 6,
        LessOrEqual = 7
    }
}
