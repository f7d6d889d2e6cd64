/// <summary>
/// Transform builds a ScaleState from the colour, adds ibc().afge() through afyw and afyu, and
/// returns yiw() with afyv().
/// </summary>
internal class SpanTransformer : Prototype
{
	public SpanTransformer()
	{
	}

	public override PdfColor Transform(PdfColor color)
	{
		ScaleState state = new ScaleState(color);
		state.afyu(state.afyw() + ibc().afge());
		return new PdfColor(color.yiw(), state.afyv());
	}

	protected override Prototype CreateInstance()
	{
		return new SpanTransformer();
	}
}
