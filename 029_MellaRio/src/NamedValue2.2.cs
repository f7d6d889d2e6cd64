internal partial class NamedValue2
{
    private FieldType kind = FieldType.Text;

    private object value;

    internal void CopyFrom(NamedValue2 source)
    {
        this.kind = source.kind;
        this.value = source.value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public FieldType GetKind()
    {
        return this.kind;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetKind(FieldType kind)
    {
        this.kind = kind;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public object GetValue()
    {
        return this.value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetValue(object value)
    {
        this.value = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool HasEmptyValue()
    {
        return this.value == null || this.value.ToString() == "";
    }
}
