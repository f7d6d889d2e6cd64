/// <summary>
/// Multiplies both operands' scaled values under the same context; its display string puts a
/// looked-up separator between the two operands.
/// </summary>
internal class ProductExpression : sprẙ
{
    public ProductExpression(sprἯ left, sprἯ right) : base(left, right) { }

    protected internal override double ScaledValue(EvalContext context)
    {
        return this.ᜁ().ScaledValue(context) * this.ᜂ().ScaledValue(context);
    }

    public override string ToDisplayString()
    {
        return this.ᜁ() + LanvoDex.Annotations.Pdf3DRendermode.b("", 3) + this.ᜂ();
    }
}
