/// <summary>
/// CN parameter. The value is unquoted when it is built.
/// </summary>
internal class CommonNameParameter : ParameterBase, IPropertyValue
{
    private string commonName;

    public CommonNameParameter(string value)
        : base("CN")
    {
        this.commonName = ValueEscaper.Unquote(value);
    }

    protected internal override string __n5feceb66ffc86f38d952786c()
    {
        return this.commonName;
    }
}
