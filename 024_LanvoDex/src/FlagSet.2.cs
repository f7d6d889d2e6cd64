/// <summary>
/// Stores five independent boolean flags that all start false, because bool fields default to
/// false. Each flag has its own internal get and set pair, so only code in the same assembly can
/// read or change it. A read returns the last value written, and writes do no validation and have
/// no side effects on the other flags.
/// </summary>
internal class FlagSet
{
    private bool flagOne;
    private bool flagTwo;
    private bool flagThree;
    private bool flagFour;
    private bool flagFive;
    internal bool get_FlagOne()
    {
        return flagOne;
    }
    internal void set_FlagOne(bool value)
    {
        flagOne = value;
    }
    internal bool get_FlagTwo()
    {
        return flagTwo;
    }
    internal void set_FlagTwo(bool value)
    {
        flagTwo = value;
    }
    internal bool get_FlagThree()
    {
        return flagThree;
    }
    internal void set_FlagThree(bool value)
    {
        flagThree = value;
    }
    internal bool get_FlagFour()
    {
        return flagFour;
    }
    internal void set_FlagFour(bool value)
    {
        flagFour = value;
    }
    internal bool get_FlagFive()
    {
        return flagFive;
    }
    internal void set_FlagFive(bool value)
    {
        flagFive = value;
    }
}
