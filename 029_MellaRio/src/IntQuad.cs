/// <summary>
/// Holds four integers, each starting at zero, with no behaviour.
/// </summary>
class IntQuad
{
    internal int FirstValue = 0;
    internal int SecondValue = 0;
    internal int ThirdValue = 0;
    internal int FourthValue = 0;
}
