/// <summary>
/// Wraps a struct value as a CSS node. Its text comes from the registry converter for TValue when
/// one exists, otherwise from the value's own ToString.
/// </summary>
internal class StructValueNode<TValue> : CssValueNode where TValue : struct
{
    private TValue _value;

    internal StructValueNode(CssToken token, TValue value)
        : base(token)
    {
        _value = value;
    }
    
    public TValue GetStructValue()
    {
        return _value;
    }

    protected override string BuildText()
    {
        var func = CssValueRegistry.GetConverter<TValue>();
        if (func != null)
            return func.FormatValue(GetStructValue());

        return GetStructValue().ToString();
    }
}
