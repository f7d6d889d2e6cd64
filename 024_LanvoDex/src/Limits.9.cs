/// <summary>
/// Provide the default capacity
/// </summary>
internal partial class Limits
{
	/// <summary>
	/// 1000
	/// </summary>
	public const int DefaultCapacity = 1000;
}
