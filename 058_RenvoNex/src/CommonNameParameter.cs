/// <summary>
/// Holds a CN parameter value, passed through ValueEscaper.Unquote once at construction and
/// returned as stored by GetValue.
/// </summary>
internal class CommonNameParameter : ParameterBase, IPostalCode
{
    private string commonName;

    public CommonNameParameter(string value)
        : base("CN")
    {
        this.commonName = ValueEscaper.Unquote(value);
    }

    protected internal override string GetValue()
    {
        return this.commonName;
    }
}
