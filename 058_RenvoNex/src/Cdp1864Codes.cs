/// <summary>
/// Holds six internal byte constants, 0 through 5, each named after its own value written as two
/// digits.
/// </summary>
internal class Cdp1864Codes {
    internal const byte Code01 = 1;
    internal const byte Code04 = 4;
    internal const byte Code03 = 3;
    internal const byte Code00 = 0;
    internal const byte Code02 = 2;
    internal const byte Code05 = 5;
}
