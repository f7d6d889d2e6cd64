/// <summary>
/// The private constructor blocks instances, and Apply contains no statements.
/// </summary>
internal class RowPropertyApplier
{
	private RowPropertyApplier()
	{
	}

	internal static void Apply(spr᳸ source, RowElement row)
	{
	}
}
