/// <summary>
/// Pairs a name, upper-cased with the current culture's rules, with a double value; a null name
/// throws.
/// </summary>
internal class NamedNumber
{
    private string name;
    private double value;

    public NamedNumber(string name, double value)
    {
        this.name = name.ToUpper();
        this.value = value;
    }

    public double Value
    {
        get { return this.value; }
    }

    public string Name
    {
        get { return this.name; }
    }
}
