/// <summary>
/// A TYPE parameter whose value is unquoted once when constructed and then returned unchanged.
/// </summary>
internal class TypeProperty : ParameterBase
{
    private string value;
    public TypeProperty(string value)
      : base("TYPE")
    {
        this.value = ValueEscaper.Unquote(value);
    }

    protected internal override string GetValue()
    {
        return this.value;
    }
}
