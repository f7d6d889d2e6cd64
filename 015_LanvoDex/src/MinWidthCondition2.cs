/// <summary>
/// Matches when the condition's width, in points, is at least the media context's paper width.
/// </summary>
internal class MinWidthCondition2 : WidthEqualsCondition
{
	public MinWidthCondition2(Token name, Token value) : base(name, value)
	{
	}

	public override bool IsMatch(MediaContext context)
	{
		return WidthValue().Points() >= context.PaperSize().Width;
	}
}
