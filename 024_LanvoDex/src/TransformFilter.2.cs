/// <summary>
/// Transformer that builds a new Measure, adding ᜂ().ᜀ() to the builder's ᜃ() value; copies carry
/// no state.
/// </summary>
internal class TransformFilter : Transformer
{
	public override Measure Transform(Measure measure)
	{
		MeasureBuilder builder = new MeasureBuilder(measure);
		builder.ᜀ(builder.ᜃ() + ᜂ().ᜀ());
		return new Measure(measure.ᜁ(), builder.ᜁ());
	}

	protected override Transformer CreateCopy()
	{
		return new TransformFilter();
	}
}
