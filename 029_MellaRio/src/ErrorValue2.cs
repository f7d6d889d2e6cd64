/// <summary>
/// Values run 0 to 8 without gaps. default(ErrorValue2) is Value0.
/// </summary>
internal enum ErrorValue2
{
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3,
    Value4 = 4,
    Value5 = 5,
    Value6 = 6,
    Value7 = 7,
    Value8 = 8,
}
