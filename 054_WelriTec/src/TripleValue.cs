/// <summary>
/// Groups three strings given to the constructor; the fields are public and can still be reassigned
/// afterwards.
/// </summary>
internal class TripleValue
{
    internal string FirstPart;

    internal string SecondPart;

    internal string ThirdPart;

    internal TripleValue(string firstPart, string secondPart, string thirdPart)
    {
        FirstPart = firstPart;
        SecondPart = secondPart;
        ThirdPart = thirdPart;
    }
}
