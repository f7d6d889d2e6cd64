internal partial class Limits
{
	/// <summary>
	/// Starts at zero until assigned.
	/// </summary>
	private static int BufferLength;

	/// <summary>
	/// Maps each key to a list of strings; null until assigned.
	/// </summary>
	private static System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string>> GroupsByKey;

	/// <summary>
	/// Also null until assigned.
	/// </summary>
	private static System.Collections.Generic.List<string> PendingValues;
}
