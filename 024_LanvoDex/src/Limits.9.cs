/// <summary>
/// Provide the default capacity
/// </summary>
internal class Limits
{
	/// <summary>
	/// 1000
	/// </summary>
	public const int DefaultCapacity = 1000;
}
