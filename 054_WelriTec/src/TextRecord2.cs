/// <summary>
/// A container node that carries six independent string slots, each exposed through an internal
/// property that reads or writes its backing field directly with no validation or conversion.
/// </summary>
internal class TextRecord2 : ContainerNode
{
    /// <summary>
    /// All six fields start as null, since the empty constructor assigns none of them, so readers
    /// must handle an unset slot.
    /// </summary>
    private string firstValue;
    private string secondValue;
    private string thirdValue;
    private string fourthValue;
    private string fifthValue;
    private string sixthValue;

    public TextRecord2()
    {
    }

    internal string FirstValue
    {
        get { return this.firstValue; }
        set { this.firstValue = value; }
    }

    internal string SecondValue
    {
        get { return this.secondValue; }
        set { this.secondValue = value; }
    }

    internal string ThirdValue
    {
        get { return this.thirdValue; }
        set { this.thirdValue = value; }
    }

    internal string FourthValue
    {
        get { return this.fourthValue; }
        set { this.fourthValue = value; }
    }

    internal string FifthValue
    {
        get { return this.fifthValue; }
        set { this.fifthValue = value; }
    }

    internal string SixthValue
    {
        get { return this.sixthValue; }
        set { this.sixthValue = value; }
    }
}
