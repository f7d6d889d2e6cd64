/// <summary>
/// Wraps one integer value in its own struct type.
/// </summary>
internal struct Marker2
{
	public int Value;
}
