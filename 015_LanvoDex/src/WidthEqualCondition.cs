/// <summary>
/// True when the value, converted to pixels, exactly equals the context's paper width.
/// </summary>
class WidthEqualCondition : BinaryCondition2, 
	ICondition
{
    public WidthEqualCondition(Token name, Token standardProperty) : base(name, standardProperty)
    {
    }

    public override bool Evaluate(MediaContext context)
    {
        return this.Value().ToPixels() == context.PaperSize.Width;
    }
}
