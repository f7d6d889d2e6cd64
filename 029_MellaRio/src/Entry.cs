internal partial class Entry
{
	/// <summary>
	/// Chooses the setting that Restore writes Value to.
	/// </summary>
	internal ChartType3 Key;

	/// <summary>
	/// Restore casts this according to Key.
	/// </summary>
	internal object Value;
}
