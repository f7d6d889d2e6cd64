/// <summary>
/// Ten public integer counters with no behaviour; callers read and write the fields directly.
/// </summary>
internal class Counters
{
    public int Counter1;
    public int Counter2;
    public int Counter3;
    public int Counter4;
    public int Counter5;
    public int Counter6;
    public int Counter7;
    public int Counter8;
    public int Counter9;
    public int Counter10;
}
