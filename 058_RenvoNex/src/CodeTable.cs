/// <summary>
/// Holds thirteen byte constants, Code0 through Code12, each equal to its own number; the class
/// keeps no state and its constructor does nothing.
/// </summary>
internal class CodeTable
{
    internal const byte Code12 = 12;
    internal const byte Code11 = 11;
    internal const byte Code10 = 10;
    internal const byte Code9 = 9;
    internal const byte Code8 = 8;
    internal const byte Code7 = 7;
    internal const byte Code6 = 6;
    internal const byte Code5 = 5;
    internal const byte Code4 = 4;
    internal const byte Code3 = 3;
    internal const byte Code2 = 2;
    internal const byte Code0 = 0;
    internal const byte Code1 = 1;

    public CodeTable()
    {
    }
}
