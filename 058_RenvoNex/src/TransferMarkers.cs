/// <summary>
/// Ten byte constants, valued 0 through 8 and 255, grouped as named markers; the class has no other
/// members.
/// </summary>
internal class TransferMarkers
{
    internal const byte MarkerTwo = 2;
    internal const byte MarkerMax = 255;
    internal const byte MarkerOne = 1;
    internal const byte MarkerFour = 4;
    internal const byte MarkerFive = 5;
    internal const byte MarkerSeven = 7;
    internal const byte MarkerZero = 0;
    internal const byte MarkerEight = 8;
    internal const byte MarkerSix = 6;
    internal const byte MarkerThree = 3;
}
