/// <summary>
/// Wraps one string, read by Value() and replaced by Value(newValue); it starts null.
/// </summary>
internal class TextValueHolder
{
    private string value;

    [System.Runtime.CompilerServices.SpecialName]
    public string Value()
    {
        return value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Value(string newValue)
    {
        value = newValue;
    }
}
