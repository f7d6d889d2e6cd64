/// <summary>
/// Concrete ElementBase with only a public parameterless constructor.
/// </summary>
internal class PlainElement2 : ElementBase
{
    public PlainElement2()
    {
    }
}
