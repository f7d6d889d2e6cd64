/// <summary>
/// A region filter whose prediction advances a cursor's offset by the configured step and returns
/// the original line with the cursor's resulting column.
/// </summary>
internal class PredictorFilter : RegionFilter
{
	public override Position Predict(Position position)
	{
		Cursor cursor = new Cursor(position);
		cursor.SetOffset(cursor.GetOffset() + GetSettings().GetStep());
		return new Position(position.GetLine(), cursor.GetColumn());
	}

	protected override RegionFilter CreateFilter()
	{
		return new PredictorFilter();
	}

	public PredictorFilter()
	{
	}
}
