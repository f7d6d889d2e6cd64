/// <summary>
/// Four negative integer status constants, running from -1 down to -4.
/// </summary>
internal sealed class SentinelValues
{
	public const int StatusNone = -1;

	public const int StatusEnd = -2;

	public const int StatusUnknown = -3;

	public const int StatusInvalid = -4;
}
