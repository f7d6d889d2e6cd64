/// <summary>
/// Holds a start and an end integer, each with a getter and a setter. Nothing relates or checks the
/// two values, so start may exceed end.
/// </summary>
internal class IntRange
{
    private int start;
    private int end;

    [System.Runtime.CompilerServices.SpecialName]
    public int RangeStart()
    {
        return this.start;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void RangeStart(int A_0)
    {
        this.start = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int RangeEnd()
    {
        return this.end;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void RangeEnd(int A_0)
    {
        this.end = A_0;
    }
}
