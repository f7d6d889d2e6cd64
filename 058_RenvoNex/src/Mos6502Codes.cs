/// <summary>
/// Holds fourteen internal byte constants covering every value from 0 through 13 with no gaps or
/// duplicates. Each name carries its value as two digits, though the declarations are not in
/// numeric order.
/// </summary>
internal class Mos6502Codes {
    internal const byte Code03 = 3;
    internal const byte Code13 = 13;
    internal const byte Code10 = 10;
    internal const byte Code12 = 12;
    internal const byte Code11 = 11;
    internal const byte Code00 = 0;
    internal const byte Code02 = 2;
    internal const byte Code07 = 7;
    internal const byte Code08 = 8;
    internal const byte Code04 = 4;
    internal const byte Code06 = 6;
    internal const byte Code05 = 5;
    internal const byte Code09 = 9;
    internal const byte Code01 = 1;
}
