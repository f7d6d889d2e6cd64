/// <summary>
/// Holds two doubles and two booleans as plain read-write properties, each backed by its own field,
/// with no checks or links between them, so callers set and read each one separately.
/// </summary>
internal class ValueSet
{
    internal double FirstValue
    {
        get { return this.firstValue; }
        set { this.firstValue = value; }
    }

    internal double SecondValue
    {
        get { return this.secondValue; }
        set { this.secondValue = value; }
    }

    internal bool FirstFlag
    {
        get { return this.firstFlag; }
        set { this.firstFlag = value; }
    }

    internal bool SecondFlag
    {
        get { return this.secondFlag; }
        set { this.secondFlag = value; }
    }

    private double firstValue;
    private double secondValue;
    private bool firstFlag;
    private bool secondFlag;
}
