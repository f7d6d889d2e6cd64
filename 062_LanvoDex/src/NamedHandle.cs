/// <summary>
/// Gives a TypedHandle a string name and an int kind of its own.
/// </summary>
internal struct NamedHandle
{
	public string Name;

	public int Kind;

	public TypedHandle Handle;
}
