internal partial class NamedValue2
{
    /// <summary>
    /// A new instance starts with AnchorType.Default and a null value.
    /// </summary>
    private AnchorType kind = AnchorType.Default;

    private object value;

    /// <summary>
    /// The value reference is shared with the source, so a mutable value object is seen by both
    /// instances.
    /// </summary>
    internal void CopyFrom(NamedValue2 source)
    {
        this.kind = source.kind;
        this.value = source.value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public AnchorType GetKind()
    {
        return this.kind;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetKind(AnchorType kind)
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

    /// <summary>
    /// True for a null value or for one whose ToString result is the empty string.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal bool HasEmptyValue()
    {
        return this.value == null || this.value.ToString() == "";
    }
}
