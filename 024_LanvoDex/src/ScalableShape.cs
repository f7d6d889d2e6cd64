/// <summary>
/// Scales a measure by setting its size to its length times the scaling factor, keeping the
/// measure's kind.
/// </summary>
internal class ScalableShape : Shape
{
	public override Measure Scale(Measure measure)
	{
		MeasureEditor editor = new MeasureEditor(measure);
		editor.Size(editor.Length() * Scaling().Factor());
		return new Measure(measure.Kind(), editor.Size());
	}

	protected override Shape Clone()
	{
		// Returns a fresh instance built without arguments.
		return new ScalableShape();
	}
}
