/// <summary>
/// Holds byte constants for the values zero through seven under named fields; the class keeps no
/// other state.
/// </summary>
internal class CommandCodes
{
    internal const byte ValueTwo = 2;
    internal const byte ValueOne = 1;
    internal const byte ValueThree = 3;
    internal const byte ValueFive = 5;
    internal const byte ValueZero = 0;
    internal const byte ValueFour = 4;
    internal const byte ValueSix = 6;
    internal const byte ValueSeven = 7;

    public CommandCodes()
    {
    }
}
