/// <summary>
/// True when the value in pixels is at most the context's paper width.
/// </summary>
class WidthMaxCondition : WidthEqualCondition
{
    public WidthMaxCondition(Token name, Token standardProperty) : base(name, standardProperty)
    {
    }
    
    public override bool Evaluate(MediaContext context)
    {
        return this.Value().ToPixels() <= context.PaperSize.Width;
    }
}
