/// <summary>
/// Holds one integer constant, a default limit of 1000.
/// </summary>
internal class BufferLimits
{
	public const int DefaultLimit = 1000;
}
