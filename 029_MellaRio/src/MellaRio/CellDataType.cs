// Enum held by no folder: the kind of value a data validation allows, by the number the DV record keeps in its
// first four bits (DataValidationRecord.DataType casts them) - any value, whole number, decimal, list (User),
// date, time, text length, custom formula.
namespace MellaRio
{
    public enum CellDataType
    {
        Any = 0,
        Integer = 1,
        Decimal = 2,
        User = 3,
        Date = 4,
        Time = 5,
        TextLength = 6,
        Formula = 7
    }
}
