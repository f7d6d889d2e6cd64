/// <summary>
/// Holds three strings in separate fields, each read by a parameterless method and replaced by a
/// same-named overload taking the new value; nothing here checks or links the three values.
/// </summary>
internal class ValueTriple
{
    string firstValue;
    string secondValue;
    string thirdValue;

    internal string FirstValue()
    {
        return this.firstValue;
    }
    internal void FirstValue(string value)
    {
        this.firstValue = value;
    }
    internal string SecondValue()
    {
        return this.secondValue;
    }
    internal void SecondValue(string value)
    {
        this.secondValue = value;
    }
    internal string ThirdValue()
    {
        return this.thirdValue;
    }
    internal void ThirdValue(string value)
    {
        this.thirdValue = value;
    }

    internal ValueTriple()
    {
    }
}
