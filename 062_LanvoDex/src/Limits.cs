/// <summary>
/// Holds one shared capacity constant, fifty.
/// </summary>
internal class Limits
{
	public const int DefaultCapacity = 50;
}
