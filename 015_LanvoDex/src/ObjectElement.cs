/// <summary>
/// Holds one untyped value. Accept descends into the base only when the visitor's ᜀ returns true.
/// </summary>
class ObjectElement : sprᮤ
{
    private object value;
    public object GetValue()
    {
        return value;
    }
    public void SetValue(object value)
    {
        this.value = value;
    }
    public override void Accept(IElementVisitor visitor)
    {
        if (visitor.ᜀ(this))
            base.Accept(visitor);
    }
}
