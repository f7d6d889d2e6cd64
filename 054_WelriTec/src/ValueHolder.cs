/// <summary>
/// Holds one string, read with get_Value and replaced with set_Value.
/// </summary>
internal class ValueHolder : CharacterStyleRef
{
    private string value;

    internal string get_Value()
    {
        return this.value;
    }

    internal void set_Value(string A_0)
    {
        this.value = A_0;
    }
}
