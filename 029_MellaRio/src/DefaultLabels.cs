/// <summary>
/// The static constructor fills both labels from RecordTableEnumerator.b and sets the default limit
/// to 10.
/// </summary>
internal struct DefaultLabels
{
	public static string PrimaryLabel;

	public static string SecondaryLabel;

	public static long DefaultLimit;

	static DefaultLabels()
	{
		PrimaryLabel = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5);
		SecondaryLabel = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5);

		DefaultLimit = 10L;
	}
}
