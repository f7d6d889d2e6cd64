/// <summary>
/// Fill spec with no content: it ignores any brush source, clones to a fresh instance and reports a
/// transparent background.
/// </summary>
internal	class	EmptyElement
:	IFillSpec
,	IFillProvider
{
	public override void Accept(BrushSource source)
	{
	}

	public override IFillSpec Clone()
	{
		return new EmptyElement();
	}

	public override ArgbColor Background(RenderContext context)
	{
		return ArgbColor.Transparent;
	}
}
