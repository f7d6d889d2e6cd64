/// <summary>
/// Power-of-two values from 1 to 8, although the enum is not marked Flags.
/// </summary>
internal enum Usage : int {
    Value1 = 1,
    Value2 = 2,
    Value4 = 4,
    Value8 = 8,
}
